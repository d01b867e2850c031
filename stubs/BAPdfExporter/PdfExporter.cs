// Stand-in for BAPdfExporter.PdfExporter, the managed wrapper of the product's native PDF library
// (stubs/BAPdfExporter, see README). It keeps the calls WriterToPdf2, Renderer and MemoryOutput make
// and hands on to PDFsharp for pages, paths, rectangles, fills, clipping, images, glyph runs, links,
// document scripts and saving. Callers pass PDF points with the origin at the bottom left of the page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace BAPdfExporter
{
    public class PdfExporter
    {
        private PdfDocument document;
        private PdfPage page;
        private XGraphics graphics;
        private double pageHeight;
        private readonly List<XImage> images = new List<XImage>();

        // Drawing state between BeginDraw and EndDraw: one path, painted or clipped at EndDraw.
        private XGraphicsPath path;
        private XPoint current;
        private bool fill, stroke, clip;
        private XColor strokeColor = XColors.Black;
        private XColor fillColor = XColors.Black;
        private double lineWidth = 1;
        private readonly Stack<XGraphicsState> clips = new Stack<XGraphicsState>();

        // Text state: glyphs of one run are gathered and drawn at EndDrawTextRun.
        private XFont font;
        private double angle;
        private readonly List<KeyValuePair<int, XPoint>> glyphs = new List<KeyValuePair<int, XPoint>>();
        private static readonly Dictionary<string, Dictionary<int, char>> glyphToChar = new Dictionary<string, Dictionary<int, char>>();

        /// <summary>
        /// Fonts come from the system's font folder on Windows, where the text layout runs.
        /// </summary>
        public static void InitLib()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                GlobalFontSettings.UseWindowsFontsUnderWindows = true;
        }

        public void Init()
        {
            document = new PdfDocument();
        }

        public void NewPage(double width, double height)
        {
            if (graphics != null)
                graphics.Dispose();
            clips.Clear();
            page = document.AddPage();
            page.Width = XUnit.FromPoint(width);
            page.Height = XUnit.FromPoint(height);
            pageHeight = height;
            graphics = XGraphics.FromPdfPage(page);
        }

        public int AddImageFromStream(Stream stream)
        {
            // The stream may be closed by the caller before the document is saved, so it is copied.
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            images.Add(XImage.FromStream(copy));
            return images.Count - 1;
        }

        /// <summary>
        /// (x, y) is the bottom-left corner of the image.
        /// </summary>
        public void DrawImage(int index, double x, double y, double width, double height)
        {
            graphics.DrawImage(images[index], x, pageHeight - y - height, width, height);
        }

        /// <summary>
        /// PDFsharp writes no embedded Flash, so the item's area becomes a link that opens its file;
        /// the name and the flash variables have no place in such a link.
        /// </summary>
        public void AddSWF(string name, string path, string flashVars, double x, double y, double width, double height)
        {
            page.AddFileLink(new PdfRectangle(new XRect(x, y, width, height)), path);
        }

        /// <summary>
        /// Adds a document-level script to the catalogue's JavaScript name tree.
        /// </summary>
        public void AddJavaScript(string script)
        {
            var action = new PdfDictionary(document);
            action.Elements["/S"] = new PdfName("/JavaScript");
            action.Elements["/JS"] = new PdfString(script);
            document.Internals.AddObject(action);

            var scripts = new PdfArray(document);
            scripts.Elements.Add(new PdfString("Script" + document.Internals.AllObjects.Length));
            scripts.Elements.Add(action.Reference);
            var tree = new PdfDictionary(document);
            tree.Elements["/Names"] = scripts;

            PdfCatalog catalog = document.Internals.Catalog;
            PdfDictionary names = catalog.Elements.GetDictionary("/Names");
            if (names == null)
            {
                names = new PdfDictionary(document);
                catalog.Elements["/Names"] = names;
            }
            names.Elements["/JavaScript"] = tree;
        }

        public void Save(string path)
        {
            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }
            document.Save(path);
        }

        public void Close()
        {
            document.Close();
            document.Dispose();
        }

        #region Drawing

        public void BeginDraw()
        {
            path = new XGraphicsPath();
            fill = stroke = clip = false;
        }

        /// <summary>
        /// Paints the path with the modes set since BeginDraw, or makes it the clip until
        /// CancelClip.
        /// </summary>
        public void EndDraw()
        {
            if (clip)
            {
                clips.Push(graphics.Save());
                graphics.IntersectClip(path);
            }
            else if (fill || stroke)
                graphics.DrawPath(stroke ? new XPen(strokeColor, lineWidth) : null, fill ? new XSolidBrush(fillColor) : null, path);
            path = null;
        }

        public void SetColor(double r, double g, double b)
        {
            strokeColor = ToColor(r, g, b);
        }

        public void SetColorFill(double r, double g, double b)
        {
            fillColor = ToColor(r, g, b);
        }

        /// <summary>
        /// (x, y) is the bottom-left corner of the rectangle.
        /// </summary>
        public void DrawRectangle(double x, double y, double width, double height)
        {
            path.AddRectangle(x, pageHeight - y - height, width, height);
        }

        public void Fill()
        {
            fill = true;
        }

        public void Stroke()
        {
            stroke = true;
        }

        public void Clip()
        {
            clip = true;
        }

        public void CancelClip()
        {
            if (clips.Count > 0)
                graphics.Restore(clips.Pop());
        }

        public void LineWidth(double width)
        {
            lineWidth = width;
        }

        /// <summary>
        /// A line is stroked at once with the current colour and width.
        /// </summary>
        public void DrawLine(double x1, double y1, double x2, double y2)
        {
            graphics.DrawLine(new XPen(strokeColor, lineWidth), x1, pageHeight - y1, x2, pageHeight - y2);
        }

        public void MoveTo(double x, double y)
        {
            path.StartFigure();
            current = new XPoint(x, pageHeight - y);
        }

        public void LineTo(double x, double y)
        {
            var next = new XPoint(x, pageHeight - y);
            path.AddLine(current, next);
            current = next;
        }

        /// <summary>
        /// A quadratic segment from the current point through the control point (x1, y1) to
        /// (x2, y2), written as the equal cubic.
        /// </summary>
        public void CurveTo(double x1, double y1, double x2, double y2)
        {
            var control = new XPoint(x1, pageHeight - y1);
            var end = new XPoint(x2, pageHeight - y2);
            var c1 = new XPoint(current.X + (control.X - current.X) * 2 / 3, current.Y + (control.Y - current.Y) * 2 / 3);
            var c2 = new XPoint(end.X + (control.X - end.X) * 2 / 3, end.Y + (control.Y - end.Y) * 2 / 3);
            path.AddBezier(current, c1, c2, end);
            current = end;
        }

        public void ClosePath()
        {
            path.CloseFigure();
        }

        #endregion

        #region Text

        public void SetFont(string face, FontWeight weight, FontStyle style, double size)
        {
            var fontStyle = XFontStyleEx.Regular;
            if (weight.ToOpenTypeWeight() >= FontWeights.SemiBold.ToOpenTypeWeight())
                fontStyle |= XFontStyleEx.Bold;
            if (style != FontStyles.Normal)
                fontStyle |= XFontStyleEx.Italic;
            font = new XFont(face, size, fontStyle);
        }

        public void BeginDrawTextRun()
        {
            glyphs.Clear();
            angle = 0;
        }

        /// <summary>
        /// Degrees, counter-clockwise, about each glyph's origin.
        /// </summary>
        public void Rotate(double angle)
        {
            this.angle = angle;
        }

        /// <summary>
        /// (x, y) is the glyph's origin on the baseline.
        /// </summary>
        public void AddGlyph(int glyphIndex, double x, double y)
        {
            glyphs.Add(new KeyValuePair<int, XPoint>(glyphIndex, new XPoint(x, pageHeight - y)));
        }

        /// <summary>
        /// Glyph indices of the font are turned back into characters, which PDFsharp maps to the
        /// same glyphs of the same font file; each is drawn at its own origin.
        /// </summary>
        public void EndDrawTextRun()
        {
            var map = GetGlyphMap(font);
            var brush = new XSolidBrush(strokeColor);
            foreach (var glyph in glyphs)
            {
                char c;
                if (!map.TryGetValue(glyph.Key, out c))
                    continue;
                XGraphicsState state = graphics.Save();
                if (angle != 0)
                    graphics.RotateAtTransform(-angle, glyph.Value);
                graphics.DrawString(c.ToString(), font, brush, glyph.Value, XStringFormats.BaseLineLeft);
                graphics.Restore(state);
            }
            glyphs.Clear();
        }

        private static Dictionary<int, char> GetGlyphMap(XFont font)
        {
            string key = font.FontFamily.Name + "|" + font.Style;
            Dictionary<int, char> map;
            if (glyphToChar.TryGetValue(key, out map))
                return map;
            map = new Dictionary<int, char>();
            // The first character of the basic plane that maps to a glyph names it.
            for (int c = 0x20; c <= 0xFFFF; c++)
            {
                if (c >= 0xD800 && c <= 0xDFFF)
                    continue;
                int glyph = GlyphHelper.GlyphIndexFromCodePoint(c, font);
                if (glyph != 0 && !map.ContainsKey(glyph))
                    map[glyph] = (char)c;
            }
            glyphToChar[key] = map;
            return map;
        }

        /// <summary>
        /// (x, y) is the bottom-left corner of the link area.
        /// </summary>
        public void SetHyperlinkRect(string url, double x, double y, double width, double height)
        {
            page.AddWebLink(new PdfRectangle(new XRect(x, y, width, height)), url);
        }

        #endregion

        private static XColor ToColor(double r, double g, double b)
        {
            return XColor.FromArgb((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
        }
    }
}
