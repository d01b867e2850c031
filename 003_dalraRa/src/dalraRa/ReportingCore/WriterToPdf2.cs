/*
 * Renders laid-out report pages into a PDF through a PdfExporter. StartSubreport creates the
 * exporter, text formatter, image cache and chart renderer the first time it runs; StartNewPage
 * opens each page; WriteSection and WriteSkip place content and move a shared vertical cursor down
 * the page; Close saves the document and releases everything. Layout values arrive in twips
 * measured from the top-left margin, while the exporter takes points from the page's bottom-left,
 * so drawing calls go through GetPdfX, GetPdfY and GetPdfLength, with currentY as the offset of
 * the current section. Table cells are drawn one by one: text is shaped by WPF's TextFormatter and
 * emitted glyph by glyph, images are registered through a cache, charts are replayed from EMF as
 * vector commands or drawn as images, and SWF objects get an id that the JavaScript builder uses
 * at Close. Nested classes adapt report inlines and fonts to WPF's text-formatting model and turn
 * EMF drawing callbacks into exporter calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using BAPdfExporter;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using FontFamily = System.Windows.Media.FontFamily;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using TextAlignment = System.Windows.TextAlignment;
using TextRun = dalraRa.ReportingCoreBase.TextRun;
using VerticalAlignment = dalraRa.ReportingCoreBase.VerticalAlignment;

namespace dalraRa.ReportingCore
{
    partial class WriterToPdf2 : LayoutWriter
    {
        private PdfExporter exporter;
        private PageSetup pageSetup;
        /// <summary>
        /// Distance in twips from the top of the page to the top of the section being written;
        /// GetPdfY subtracts it, so every section-relative y lands below the sections already
        /// written.
        /// </summary>
        private int currentY;
        /// <summary>
        /// Maps each file source to the image index the current exporter returned for it. It is
        /// rebuilt whenever a new exporter is created, because those indexes only mean something
        /// inside one exporter.
        /// </summary>
        private Cache <FileSource, int> imageCache;
        private ChartRenderer chartRenderer;
        private TextFormatter formatter;
        /// <summary>
        /// Scratch map reused for every text line: from text source character index to the typeface
        /// that underlines it. SortedList keeps the keys ascending, so runs of consecutive indexes
        /// can be merged into single strokes.
        /// </summary>
        private SortedList<int, Typeface> underlines = new SortedList<int, Typeface>();
        
        SwfJavaScriptBuilder swfJavaScriptBuilder = new SwfJavaScriptBuilder();
        /// <summary>
        /// Incremented once per embedded SWF, so each SWF gets a distinct name and "&amp;ID="
        /// parameter, and the JavaScript builder can refer to it by the same number.
        /// </summary>
        private int curSwfId = 0;

        public WriterToPdf2()
        {
            // The factory is only called once the cache is asked for an entry, which happens after
            // StartSubreport has created the exporter.
            imageCache = new Cache <FileSource, int> (AddImageSource);
        }

        /// <summary>
        /// Opens the file, registers its bytes with the exporter and returns the exporter's image
        /// index. The stream is disposed as soon as the image has been added. It serves as the
        /// cache factory and is also called directly when caching is skipped.
        /// </summary>
        private int AddImageSource(FileSource source)
        {
            using (Stream stream = source.Directory.OpenRead(source.FileName))
                return exporter.AddImageFromStream(stream);
        }

        public override void Close()
        {
            // The formatter is disposed before the document is saved and is set to null, so a
            // later StartSubreport can tell that it must create a new one.
            if (formatter != null)
            {
                formatter.Dispose();
                formatter = null;
            }

            if (exporter != null)
            {
                // The SWF scripts collected while writing are added before saving so they end up
                // in the saved document; an empty result adds no script.
                string sJS = swfJavaScriptBuilder.GenerateJavaScripts();
                if (!string.IsNullOrEmpty(sJS))
                    exporter.AddJavaScript(sJS);
                
                // A file output is saved to its path and the exporter is closed. A MemoryOutput
                // receives the exporter and saves it itself. Any other output type is not saved.
                if (Output is IFileOutput)
                {
                    IFileOutput fileOutput = Output as IFileOutput;
                    exporter.Save(fileOutput.Path);
                    exporter.Close();
                }
                    
                else if (Output is MemoryOutput)
                    ((MemoryOutput)Output).Save(exporter);
                // Clearing the exporter makes the next StartSubreport begin a new document with a
                // fresh cache and formatter.
                exporter = null;
            }
            swfJavaScriptBuilder.Clear();
        }

        public override void StartNewPage()
        {
            // Each page starts its cursor at the top margin, so the first section sits just below
            // it.
            currentY = pageSetup.Margin.Top;
            // Page size is converted from twips to points, e.g. a width of 11906 twips becomes
            // 595.3 points.
            exporter.NewPage(GetPdfLength(pageSetup.Width), GetPdfLength(pageSetup.Height));
        }

        public override void StartSubreport(PageSetup pageSetup, int subreportIndex)
        {
            // The page setup is replaced for every subreport, so margins and page height can
            // change between subreports while the same document keeps being written.
            this.pageSetup = pageSetup;
            // Only the first subreport after construction or Close creates the exporter and
            // helpers; later subreports add pages to the same document and share its image cache.
            if (exporter == null)
            {
                formatter = TextFormatter.Create();
                imageCache = new Cache <FileSource, int> (AddImageSource);
                exporter = new PdfExporter();
                exporter.Init(); 
                chartRenderer = new ChartRenderer();
                chartRenderer.Format = Data.ChartImageFormat;
                chartRenderer.Dpi = Data.ChartImageDpi;
            }

        }

        public override void WriteSection(Section section)
        {
            var table = section.Table;
            // The table and floating objects are placed relative to the section top, which is
            // currentY before the advance below.
            if (table != null)
                WriteTable(table, table.Left, table.Top);
            WriteObjects(section);

            // The top line is drawn at y = 0, the section's own top, across the width between the
            // left and right margins.
            if (section.TopLine)
            {
                int w = pageSetup.Width - pageSetup.Margin.Left - pageSetup.Margin.Right;
                WriteRectangle(section.TopLineColor, 0, 0, w, section.TopLineThickness);
            }
            // After this advance y = 0 means the bottom of the section, so the bottom line below
            // uses y = -h to sit just inside it. Moving this step would move that line by one
            // section height.
            currentY += section.Height;
            if (section.BottomLine)
            {
                int h = section.BottomLineThickness;
                int w = pageSetup.Width - pageSetup.Margin.Left - pageSetup.Margin.Right;
                WriteRectangle(section.BottomLineColor, 0, -h, w, h);
            }
        }

        /// <summary>
        /// Leaves vertical space without drawing anything.
        /// </summary>
        public override void WriteSkip(int height)
        {
            currentY += height;
        }

        private void WriteObjects(Section section)
        {
            // Floating objects only support images and SWF; any other content type throws
            // InvalidOperationException and stops the section.
            foreach (FloatingElement obj in section.Objects)
            {
                switch (obj.ContentType)
                {
                    case ContentType.Image:
                        {
                            ImageObject image = (ImageObject)obj;
                            // Images are placed at the object's own left, top, width and height
                            // with no alignment and go through the cache.
                            WriteImage(image.Source, image.Left, image.Top, image.Width, image.Height, true);
                            break;
                        }
                    case ContentType.SWF:
                        {
                            WriteSwf((SwfObject)obj, obj.Left, obj.Top, obj.Width, obj.Height);
                            break;
                        }

                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Places an image at its own size inside a cell, using the cell's horizontal and vertical
        /// alignment. If the image is larger than the cell, the offsets become negative and the
        /// image overflows up and to the left.
        /// </summary>
        private void WriteImageAligned(ImageObject image, TableCell cell, int cellLeft, int cellTop, int cellWidth, int cellHeight, bool useCahce)
        {
            int left = cellLeft;
            int top = cellTop;
            int width = image.Width;
            int height = image.Height;

            // Justify is treated like Center. Left, and any value not listed, keep the image at
            // the cell's left edge. Example: cellWidth 2000 and width 1200 give an offset of 400
            // for Center and 800 for Right.
            switch ((TextAlignment)cell.Align)
            {
                case TextAlignment.Center:
                case TextAlignment.Justify:
                    left += (cellWidth - width) / 2;
                    break;

                case TextAlignment.Right:
                    left += (cellWidth - width);
                    break;
            }

            // Stretch is treated like Center. Top keeps the image at the cell top; the image is
            // never scaled.
            switch (cell.VAlign)
            {
                case VerticalAlignment.Bottom:
                    top += (cellHeight - height);
                    break;

                case VerticalAlignment.Center:
                case VerticalAlignment.Stretch:
                    top += (cellHeight - height) / 2;
                    break;
            }
            WriteImage(image.Source, left, top, width, height, useCahce);
        }

        /// <summary>
        /// Draws an image with its top-left at (x, y) in section twips. The exporter places images
        /// by their lower-left corner, so the y passed in is y + height.
        /// </summary>
        private void WriteImage(FileSource source, int x, int y, int width, int height, bool useCache)
        {
            // Any exception while opening, registering or drawing the image is swallowed, so an
            // image that cannot be loaded leaves its area empty and writing continues.
            try
                {
                    int index = useCache ? imageCache[source] : AddImageSource(source);
                    exporter.DrawImage(index, GetPdfX(x), GetPdfY(height + y), GetPdfLength(width), GetPdfLength(height));
                  
                }
            catch
            { 
            }
        }



        private void WriteSwf(SwfObject swf, int x, int y, int width, int height)
        {
            
            // The id is passed as a "&ID=n" parameter string, e.g. "&ID=0" for the first SWF in
            // the document.
            string formattedStr = string.Format("&ID={0}", curSwfId.ToString());
            
            // Appending the id to the file name keeps the names distinct when the same SWF file is
            // embedded more than once.
            exporter.AddSWF((swf.Source.FileName + curSwfId.ToString()), swf.Source.ToString(), formattedStr, GetPdfX(x), GetPdfY(height + y), GetPdfLength(width), GetPdfLength(height));
           
            DynamicContentResolver.GetSwfObjectData(swf);

            // Registers the SWF under the same id, so the JavaScript generated at Close matches
            // the embedded object.
            swfJavaScriptBuilder.AddSwf(swf, curSwfId);

            curSwfId++;
        }
        #region TABLE ELEMENTS

        /// <summary>
        /// Draws a table row by row with its top-left at (left, top) in section twips, and calls
        /// itself for subtables. For each cell it draws the background first, then the content,
        /// then the border, so borders are painted over content.
        /// </summary>
        private void WriteTable(Table table, int left, int top)
        {
            int topStart = top;
            int leftStart = left;
            int columnCount = table.ColumnCount;
            int rowCount = table.RowCount;

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    int cellWidth = table.Columns[j].Width;
                    // A cell covered by a merge draws nothing but still moves the x cursor by its
                    // column width, so the cells after it stay in their columns. The cell that
                    // starts the merge draws with cell.Size, which spans the merged area.
                    if (table.GetMergeState(j, i) == MergeState.Merged)
                    {
                        left += cellWidth;
                        continue;
                    }

                    TableCell cell = table[j, i];
                    Size size = cell.Size;
                    // The background covers the full cell; the indent only shifts the content
                    // area, which starts at left + indent and is narrowed by the same amount.
                    WriteRectangle(cell.BackColor, left, top, size.Width, size.Height);
                    Content content = cell.Content;
                    int indent = cell.Indent;

                    if (content is TextObject)
                        WriteText(cell, (TextObject) content, left + indent, top, size.Width - indent, size.Height);
                    else if (content is ImageObject)
                        WriteImageAligned((ImageObject)content, cell, left + indent, top, size.Width - indent, size.Height, true);
                    else if (content is ChartObject)
                    {
                        // Charts are rendered per cell. In EMF format the recorded drawing is
                        // replayed as PDF vector commands with its origin at the cell's top-left
                        // in points; otherwise the rendered image is placed like an ordinary image
                        // and bypasses the cache.
                        ImageObject image = chartRenderer.RenderChart((ChartObject)content);
                        if (string.Equals(chartRenderer.Format, "emf", StringComparison.OrdinalIgnoreCase))
                        {
                            EmfParser parser = new EmfParser(new EmfToPdfOutput(exporter, new Point(GetPdfX(left + indent), GetPdfY(top))));
                            parser.Dpi = chartRenderer.Dpi;
                            var source = image.Source;
                            // The stream opened here is passed straight to the parser and is not
                            // disposed in this method.
                            parser.Parse(source.Directory.OpenRead(source.FileName));
                        }
                        else
                            WriteImageAligned(image, cell, left + indent, top, size.Width - indent, size.Height, false); 
                    }
                    else if (content is SubtableObject)
                        WriteTable(((SubtableObject)content).Subtable, left + indent, top);
                    else if (content is SwfObject)
                        WriteSwf((SwfObject)content, left + indent, top, size.Width - indent, size.Height);

                    WriteBorder(cell.Border, left, top, size.Width, size.Height);
                    left += cellWidth;
                }
                // Each row restarts at the table's left edge and moves down by that row's height,
                // not by the heights of the individual cells.
                left = leftStart;
                top += table.Rows[i].Height;
            }
        }
        #endregion TABLE ELEMENTS

        #region WriteXHelperMethods
        //helper methods to write content
        private double GetPdfX(int x)
        {
            // Converts a margin-relative x in twips to PDF points, e.g. a 1440 twip margin and x =
            // 720 give 108 points.
            return (pageSetup.Margin.Left + x) / 20.0;
        }

        private double GetPdfY(int y)
        {
            // Flips the axis so y runs up from the page bottom, and makes y relative to the
            // current section. Example: page height 15840, currentY 1440, y 0 give 720 points.
            return (pageSetup.Height - y - currentY) / 20.0;
        }

        private double GetPdfLength(int twips)
        {
            // There are 20 twips in one point, so 240 twips is 12 points.
            return twips / 20.0;
        }

        /// <summary>
        /// Fills a rectangle whose top-left is at (x, y) in section twips. Pure white, with alpha
        /// ignored, is skipped and produces no drawing commands. The exporter gets the lower-left
        /// corner, so y + height is converted.
        /// </summary>
        private void WriteRectangle(System.Drawing.Color color, int x, int y, int width, int height)
        {
            if (color.R == 255 && color.G == 255 && color.B == 255)
                return;

            exporter.BeginDraw();
            exporter.SetColorFill(color.R / 255.0, color.G / 255.0, color.B / 255.0);
            exporter.DrawRectangle(GetPdfX(x), GetPdfY(y + height), GetPdfLength(width), GetPdfLength(height));
            exporter.Fill();
            
            exporter.EndDraw();
        }

        /// <summary>
        /// Draws each non-zero side as a black line centred on the cell edge. A side of zero width
        /// is skipped, and a border with all four sides zero emits nothing.
        /// </summary>
        private void WriteBorder(Thick border, int x, int y, int width, int height)
        {
            if (border.Left == 0 && border.Top == 0 && border.Right == 0 && border.Bottom == 0)
                return;

            exporter.BeginDraw();
            exporter.SetColor(0, 0, 0);

            // In PDF coordinates y1 is the top edge and y2 is the bottom edge, so y1 is greater
            // than y2.
            double x1 = GetPdfX(x);
            double y1 = GetPdfY(y);
            double x2 = GetPdfX(x + width);
            double y2 = GetPdfY(y + height);
            double left = GetPdfLength(border.Left);
            double top = GetPdfLength(border.Top);
            double right = GetPdfLength(border.Right);
            double bottom = GetPdfLength(border.Bottom);

            // Each line is extended by half the width of the sides it meets, so corners close with
            // no notch. Example: a left border of 20 twips (1 point) makes the top line start 0.5
            // points left of x1.
            if (left != 0.0)
            {
                exporter.LineWidth(left);
                exporter.DrawLine(x1, y2 - bottom / 2, x1, y1 + top / 2);
            }
            if (top != 0.0)
            {
                exporter.LineWidth(top);
                exporter.DrawLine(x1 - left / 2, y1, x2 + right / 2, y1);
            }
            if (right != 0.0)
            {
                exporter.LineWidth(right);
                exporter.DrawLine(x2, y1 + top / 2, x2, y2 - bottom / 2);
            }
            if (bottom != 0.0)
            {
                exporter.LineWidth(bottom);
                exporter.DrawLine(x2 + right / 2, y2, x1 - left / 2, y2);
            }

            exporter.EndDraw();
        }
        /// <summary>
        /// Converts between points and WPF device-independent pixels (1/96 inch): 12 pt is 16 px,
        /// and 16 px is 12 pt.
        /// </summary>
        private static class Pt
        {
            public static double ToPx(float pt)
            {
                return pt * 4 / 3.0; 
            }

            public static double FromPx(double px)
            {
                return px * 3 / 4.0;
            }
        }

        /// <summary>
        /// A text run that also remembers where it starts in the text source, so underline and
        /// hyperlink code can map it back to characters.
        /// </summary>
        private class Characters : TextCharacters, ITextSourceIndex
        {
            private string characterString;
            private int offsetToFirstChar;

            public Characters(int textSourceIndex, string characterString, int offsetToFirstChar, int length, RunProperties textRunProperties)
                : base(characterString, offsetToFirstChar, length, textRunProperties)
            {
                this.characterString = characterString;
                this.offsetToFirstChar = offsetToFirstChar;
                TextSourceIndex = textSourceIndex;
            }

            public char this[int index]
            {
                // Index 0 is the run's first character in the shared string, i.e. the index is
                // relative to offsetToFirstChar.
                get { return characterString[index + offsetToFirstChar]; }
            }
            #region ITextSourceIndex Members

            public int TextSourceIndex { get; private set; }

            #endregion ITextSourceIndex Members
        }


        /// <summary>
        /// An image that takes up one character position inside a line of text. It reports a fixed
        /// size to the formatter, and WriteText draws it itself through the exporter, so WPF
        /// drawing and bounding-box calls throw NotSupportedException.
        /// </summary>
        private class EmbeddedImage : TextEmbeddedObject, ITextSourceIndex
        {
            private TextRunProperties properties;
            private double baseline;

            public EmbeddedImage(int textSourceIndex, FileSource source, double width, double height, double baseline, RunProperties properties)
            {
                TextSourceIndex = textSourceIndex;
                Source = source;
                Width = width;
                Height = height;
                this.baseline = baseline;
                this.properties = properties;
            }

            #region TextEmbeddedObject Members

            /// <summary>
            /// A line may wrap both before and after the image.
            /// </summary>
            public override LineBreakCondition BreakAfter
            {
                get { return LineBreakCondition.BreakPossible; }
            }

            public override LineBreakCondition BreakBefore
            {
                get { return LineBreakCondition.BreakPossible; }
            }

            public double Height { get; private set; }

            public FileSource Source { get; private set; }

            public int TextSourceIndex { get; private set; }

            public double Width { get; private set; }

            public override Rect ComputeBoundingBox(bool rightToLeft, bool sideways)
            {
                throw new NotSupportedException();
            }

            public override void Draw(DrawingContext drawingContext, Point origin, bool rightToLeft, bool sideways)
            {
                throw new NotSupportedException();
            }

            public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
            {
                // Width, height and baseline are in pixels, matching the formatter's units;
                // WriteText converts them to points when drawing.
                return new TextEmbeddedObjectMetrics(Width, Height, baseline);
            }

            public override bool HasFixedSize
            {
                get { return true; }
            }
            #endregion

            #region TextSpan<CharacterBufferReference> Members

            public override CharacterBufferReference CharacterBufferReference
            {
                get { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Matches the one index that TextObjectSource assigns to non-text inlines.
            /// </summary>
            public override int Length
            {
                get { return 1; }
            }

            #endregion

            #region TextSpan<TextRunProperties> Members

            public override TextRunProperties Properties
            {
                get { return properties; }
            }

            #endregion
        }

        //helper methods to write text!

        private class RunProperties : TextRunProperties
        {
            private double emSize;
            private Typeface typeface;
            private bool underline;

            /// <summary>
            /// Builds the WPF typeface from the bold and italic flags with normal stretch; emSize
            /// is in pixels.
            /// </summary>
            public RunProperties(FontFamily fontFamily, double emSize, bool bold, bool italic, bool underline)
            {
                this.emSize = emSize;
                typeface = new Typeface(fontFamily, italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal, bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Regular, System.Windows.FontStretches.Normal);
                this.underline = underline;
            }

            public static RunProperties CreateDefault()
            {
                // Arial at 8 pt, which is about 10.67 px.
                return new RunProperties(new FontFamily("Arial"), Pt.ToPx(8), false, false, false);
            }
                
            #region TextRunProperties Members

            public override Brush BackgroundBrush
            {
                get { return Brushes.Transparent; }
            }

            public override CultureInfo CultureInfo
            {
                get { return CultureInfo.InvariantCulture; }
            }

            public override double FontHintingEmSize
            {
                get { return emSize; }
            }

            public override double FontRenderingEmSize
            {
                get { return emSize; }
            }

            /// <summary>
            /// Always black, because WPF only shapes the text here; the visible colour comes from
            /// the exporter's SetColor in WriteText.
            /// </summary>
            public override Brush ForegroundBrush
            {
                get { return Brushes.Black; }
            }

            public override System.Windows.TextDecorationCollection TextDecorations
            {
                get { return underline ? System.Windows.TextDecorations.Underline : null; }
            }

            public override TextEffectCollection TextEffects
            {
                get { return null; }
            }

            public override Typeface Typeface
            {
                get { return typeface; }
            }

            #endregion TextRunProperties Members

            /// <summary>
            /// Target of a hyperlink that covers this run; null means no link. WriteText adds a
            /// link rectangle for each piece of the run's text bounds.
            /// </summary>
            public string HyperlinkUrl { get; set; }
        }

        /// <summary>
        /// Paragraph settings for one cell: the alignment comes from the cell; the rest is fixed at
        /// left-to-right, no indent, default line height and wrapping.
        /// </summary>
        private class ParagraphProperties : TextParagraphProperties
        {
            private TextAlignment align;
            private TextRunProperties defaultTextRunProperties;

            public ParagraphProperties(TextAlignment align)
            {
                this.align = align;
                this.defaultTextRunProperties = RunProperties.CreateDefault();
            }

            #region TextParagraphProperties Members

            public override TextRunProperties DefaultTextRunProperties
            {
                get { return defaultTextRunProperties; }
            }

            public override bool FirstLineInParagraph
            {
                // Every line is formatted as if it were the first line of a paragraph, so no
                // hanging indent or first-line rules differ between lines.
                get { return true; }
            }

            public override System.Windows.FlowDirection FlowDirection
            {
                get { return System.Windows.FlowDirection.LeftToRight; }
            }

            public override double Indent
            {
                get { return 0.0; }
            }

            public override double LineHeight
            {
                get { return 0.0; }
            }

            public override TextAlignment TextAlignment
            {
                get { return align; }
            }

            public override TextMarkerProperties TextMarkerProperties
            {
                get { return null; }
            }

            public override System.Windows.TextWrapping TextWrapping
            {
                get { return System.Windows.TextWrapping.Wrap; }
            }

            #endregion TextParagraphProperties Members
        }

        /// <summary>
        /// Draws a cell's rich text inside the box at (x, y) with the given width and height in
        /// section twips. Lines are shaped by WPF in pixels, and each glyph is emitted to the
        /// exporter in points. The method places glyphs, embedded images, underlines and hyperlink
        /// rectangles line by line, and clips once the text runs past the cell bottom.
        /// </summary>
        void WriteText(TableCell cell, TextObject textObject, int x, int y, int width, int height)
        {
            string fontFamily = cell.FontFamily;
            float emSize = cell.FontSize;
            var fontFamily2 = new FontFamily(fontFamily);

            int position = 0;

            // top follows the baseline of the current line in PDF points, moving downward; bottom
            // is the cell's lower edge in the same units.
            double cellTop = GetPdfY(y);
            double top = cellTop;
            double bottom = top - GetPdfLength(height);
            // Line pitch in pixels. Example: 10 pt, a family line spacing of 1.15 and a spacing
            // factor of 1 give 11.5 pt, which is about 15.33 px.
            double lineSpacing = Pt.ToPx(emSize * (float)fontFamily2.LineSpacing * (float)cell.GetValue(ReportTemplate.LineSpacingProperty));
            double paragraphWidth = Twips.ToPx(width);
            ParagraphProperties paragraphProperties = new ParagraphProperties((TextAlignment)cell.Align);

            System.Drawing.Color color = cell.ForeColor;
            // The colour is set once for the whole cell, so every run in the cell uses the cell's
            // fore colour.
            exporter.SetColor(color.R / 255.0, color.G / 255.0, color.B / 255.0);

            VerticalAlignment valign = cell.VAlign;
            bool firstLine = true;

            // For non-top alignment the text is laid out twice: first to measure its height, then
            // to draw it. Measured height = sum of baseline steps + the last line's descent. Text
            // taller than the cell gets no shift and stays top-aligned.
            if (valign != VerticalAlignment.Top)
            {
                double height2 = 0;
                double lastLineDiff = 0;
                foreach (TextLine line in EnumLines(textObject.Inlines, fontFamily2, emSize, paragraphWidth, paragraphProperties))
                {
                    height2 += GetNextBaseline(line, lineSpacing, firstLine);
                    firstLine = false;
                    lastLineDiff = line.Height - line.Baseline;
                }
                height2 += lastLineDiff;
                double excess = GetPdfLength(height) - Pt.FromPx(height2);
                if (excess > 0)
                {
                    switch (valign)
                    {
                        case VerticalAlignment.Center:
                            top -= excess / 2;
                            break;

                        case VerticalAlignment.Bottom:
                            top -= excess;
                            break;
                    }
                }
                // Reset so the drawing pass again uses the first line's own baseline.
                firstLine = true;
            }

            bool clipped = false;
            foreach (TextLine line in EnumLines(textObject.Inlines, fontFamily2, emSize, paragraphWidth, paragraphProperties))
            {
                // Moves down to this line's baseline, since glyphs are placed on the baseline.
                top -= Pt.FromPx(GetNextBaseline(line, lineSpacing, firstLine));
                // The first line whose baseline falls below the cell bottom turns on clipping to
                // the cell rectangle; the loop ends after that line, so clipping is set only once
                // per cell.
                if (top < bottom)
                {
                    clipped = true;
                    exporter.BeginDraw();
                    exporter.DrawRectangle(GetPdfX(x), GetPdfY(y + height), GetPdfLength(width), GetPdfLength(height));
                    exporter.Clip();
                    exporter.EndDraw();
                }
                firstLine = false;
                double left = GetPdfX(x);

                foreach (var indexedGlyphRuns in line.GetIndexedGlyphRuns())
                {
                    GlyphRun glyphRun = indexedGlyphRuns.GlyphRun;

                    GlyphTypeface gt = glyphRun.GlyphTypeface;
                    string fontFace = gt.FamilyNames.First().Value;
                    // The font size passed is the cell's size in points, while the face, weight
                    // and style come from the glyph typeface that WPF actually resolved, which can
                    // differ from the requested family when it falls back to another font.
                    exporter.SetFont(fontFace, gt.Weight, gt.Style, emSize);

                    exporter.BeginDrawTextRun();
                    int startIndex = indexedGlyphRuns.TextSourceCharacterIndex;
                    IList<ushort> indices = glyphRun.GlyphIndices;
                    IList<double> widths = glyphRun.AdvanceWidths;
                    IList<Point> offsets = glyphRun.GlyphOffsets;
                    int count = glyphRun.GlyphIndices.Count;
                    // The run starts at the line's distance to its first character. glyphTravel
                    // then adds up advance widths in pixels, so each glyph sits where WPF shaped
                    // it, adjusted by its optional offset.
                    double glyphLeft = left + Pt.FromPx(line.GetDistanceFromCharacterHit(new CharacterHit(startIndex, 0)));
                    double glyphTravel = 0.0;
                    for (int i = 0; i < count; i++)
                    {
                        double currLeft = glyphLeft + Pt.FromPx(glyphTravel);
                        double currTop = top;

                        if (offsets != null)
                        {
                            currLeft += Pt.FromPx(offsets[i].X);
                            currTop += Pt.FromPx(offsets[i].Y);
                        }
                        glyphTravel += widths[i];
                        int glyph = indices[i];
                        exporter.AddGlyph(glyph, currLeft, currTop);
                    }
                    exporter.EndDrawTextRun();
                }

                // position is moved to the first trailing whitespace character of this line.
                // Underlines and hyperlinks below are cut off there so they do not cover trailing
                // spaces; the whitespace is added back afterwards.
                int whitespaceLength = line.TrailingWhitespaceLength;
                position += line.Length - whitespaceLength;

                underlines.Clear();
                foreach (var span in line.GetTextRunSpans())
                {
                    System.Windows.Media.TextFormatting.TextRun run = span.Value;
                    if (run is EmbeddedImage)
                    {
                        EmbeddedImage image = (EmbeddedImage)run;
                        // Embedded images bypass the cache, so each occurrence adds the image to
                        // the document again. The image's bottom edge is placed on the line's
                        // baseline.
                        int index = AddImageSource(image.Source);
                        exporter.DrawImage(index, left + Pt.FromPx(line.GetDistanceFromCharacterHit(new CharacterHit(image.TextSourceIndex, 0))), top, Pt.FromPx(image.Width), Pt.FromPx(image.Height));
                    }
                    RunProperties runProperties = span.Value.Properties as RunProperties;
                    if (run is ITextSourceIndex)
                    {
                        if (runProperties.TextDecorations == TextDecorations.Underline)
                        {
                            Typeface typeface = runProperties.Typeface;
                            int index = ((ITextSourceIndex)span.Value).TextSourceIndex;
                            // Only characters before position are marked. Example: a run from
                            // index 10 of length 8 with position 15 marks indexes 10 to 14.
                            int last = Math.Min(index + span.Value.Length - 1, position - 1);
                            for (int j = index; j <= last; j++)
                                underlines[j] = typeface;
                        }
                        if (runProperties.HyperlinkUrl != null)
                        {
                            int index = ((ITextSourceIndex)span.Value).TextSourceIndex;
                            // Hyperlink rectangles use cellTop, which moves by whole line heights,
                            // while glyphs use top.
                            foreach (var bounds in line.GetTextBounds(index, Math.Min(span.Value.Length, position - index)))
                            {
                                Rect r = bounds.Rectangle;
                                exporter.SetHyperlinkRect(runProperties.HyperlinkUrl, left + Pt.FromPx(r.X), cellTop - Pt.FromPx(r.Bottom), Pt.FromPx(r.Width), Pt.FromPx(r.Height));
                            }

                        }
                    }
                }
                position += whitespaceLength;

                if (underlines.Count > 0)
                {
                    // Merges consecutive keys into one stroke. Example: keys 3, 4, 5 and 9 give a
                    // line from character 3 to 5 and another for 9 alone. The inner loop moves i
                    // forward across the merged keys.
                    for (int i = 0; i < underlines.Count; i++)
                    {
                        int start = underlines.Keys[i];
                        int end = start;
                        for (; i + 1 < underlines.Count; i++, end++)
                            if (underlines.Keys[i + 1] != end + 1)
                                break;

                        Typeface typeface = underlines[start];
                        exporter.BeginDraw();
                        // The typeface's em-relative underline position and thickness are scaled
                        // by emSize. The line ends at the trailing edge of the last character,
                        // from CharacterHit(end, 1).
                        double underlineTop = top + Pt.FromPx(typeface.UnderlinePosition - typeface.UnderlineThickness / 2) * emSize;
                        exporter.LineWidth(Pt.FromPx(typeface.UnderlineThickness) * emSize);
                        exporter.DrawLine(left + Pt.FromPx(line.GetDistanceFromCharacterHit(new CharacterHit(start, 0))), underlineTop,
                            left + Pt.FromPx(line.GetDistanceFromCharacterHit(new CharacterHit(end, 1))), underlineTop);
                        exporter.EndDraw();
                    }
                }

                // Stops after drawing the line that first crosses the cell bottom; lines after it
                // are never formatted for drawing.
                if (top < bottom)
                    break;

                // cellTop advances by the line height only for hyperlink placement. Glyph
                // placement uses top instead.
                cellTop -= Pt.FromPx(line.Height);
            }
            
            // Removes the clip so it does not affect content drawn after this cell.
            if (clipped)
                exporter.CancelClip();
            
        }

        /// <summary>
        /// Returns the distance in pixels from the previous baseline (for the first line, from the
        /// cell top) to this line's baseline. That is the line's own baseline for the first line
        /// and lineSpacing for later lines, plus any amount by which an embedded image rises above
        /// the baseline. Example: baseline 12 px and an image 20 px high add 8 px.
        /// </summary>
        private double GetNextBaseline(TextLine line, double lineSpacing, bool firstLine)
        {
            double baseline = line.Baseline;
            double maxHeight = 0;
            // Check maximum heights for images.
            foreach (var span in line.GetTextRunSpans())
            {
                if (span.Value is EmbeddedImage)
                {
                    double height = ((EmbeddedImage)span.Value).Height - baseline;
                    if (height > maxHeight)
                        maxHeight = height;
                }
            }
            if (firstLine)
                return baseline + maxHeight;
            else
                return lineSpacing + maxHeight;
        }

        /// <summary>
        /// Formats lines lazily from the start of the text until the whole source is consumed;
        /// empty text yields no lines. Each TextLine is disposed when the caller moves to the next
        /// one, so callers must finish using a line inside the same iteration.
        /// </summary>
        private IEnumerable<TextLine> EnumLines(IList<TextInline> inlines, FontFamily fontFamily, float fontSize, double paragraphWidth, ParagraphProperties paragraphProperties)
        {
            int position = 0;
            // The font size is converted from points to pixels here, because the formatter works
            // in pixels.
            TextObjectSource source = new TextObjectSource(inlines, fontFamily, Pt.ToPx(fontSize), Data.Culture);
            while (position < source.Length)
            {
                using (TextLine textLine = formatter.FormatLine(source, position, paragraphWidth, paragraphProperties, null))
                {
                    yield return textLine;
                    position += textLine.Length;
                }
            }
        }


        private partial class TextObjectSource : TextSource
        {
            /// <summary>
            /// A flattened inline, its start position in the text source, and the run properties
            /// used to format it.
            /// </summary>
            private struct IndexedInline
            {
                public int Index { get; set; }
                public TextInline Inline { get; set; }
                public RunProperties Properties { get; set; }
            }

            private FontFamily fontFamily;
            private double emSize;
            private int current;
            private List<IndexedInline> indexedInlines = new List<IndexedInline>();
            private CultureInfo culture;

            /// <summary>
            /// Flattens the nested inlines into one sequence with character positions. A text run
            /// takes as many positions as its text length; any other inline takes one position.
            /// Length ends up as the total.
            /// </summary>
            public TextObjectSource(IList<TextInline> inlines, FontFamily fontFamily, double emSize, CultureInfo culture)
            {
                this.fontFamily = fontFamily;
                this.emSize = emSize;
                this.culture = culture;
                int index = 0;

                var flatInlineIterator = new InlineFlatIterator(inlines);
                foreach (TextInline inline in flatInlineIterator)
                {
                    RunProperties properties = new RunProperties(fontFamily, emSize, inline.IsBold, inline.IsItalic, inline.IsUnderlined);
                    // An inline inside a hyperlink gets the URL that the iterator's Peek returns
                    // at that point; other inlines keep a null URL.
                    if (flatInlineIterator.HypelinkUrls.Count > 0)
                        properties.HyperlinkUrl = flatInlineIterator.HypelinkUrls.Peek();

                    TextInline newInline;
                    // Numbers are turned into plain text with the report culture before indexing,
                    // so their position count matches the formatted text.
                    if(inline is NumericRun)
                        newInline = new TextRun() { Text = DynamicContentResolver.FormatNumber((NumericRun)inline, culture)};
                    else
                        newInline = inline;

                    indexedInlines.Add(new IndexedInline() { Index = index, Inline = newInline, Properties = properties });

                    if (newInline is TextRun)
                        index += ((TextRun)newInline).Text.Length;
                    else
                        index++;
                }
                Length = index;
            }

            public int Length { get; private set; }

            #region TextSource Members
            public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
            {
                throw new NotSupportedException();
            }

            public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
            {
                throw new NotSupportedException();
            }
            #endregion TextSource Members
        }

        /// <summary>
        /// Lets drawing code find where a formatted run starts in the text source, for both
        /// character runs and embedded images.
        /// </summary>
        private interface ITextSourceIndex
        {
            int TextSourceIndex { get;}
        }
        #endregion

        #region EMF2PDF converter
        //emf (charts) to pdf converter
        private class EmfToPdfOutput : EmfOutput
        {
            private PdfExporter exporter;
            private Point topLeft;
            private double fontSize;
            private GlyphTypeface currentGlyphtypeface;
            private Dictionary<string, GlyphTypeface> font2GlyphTypeface = new Dictionary<string, GlyphTypeface>(); 

            public EmfToPdfOutput(PdfExporter exporter, Point topLeft)
            {
                this.exporter = exporter;
                this.topLeft = topLeft;
            }

            public override void DrawRectangle(EmfPen stroke, EmfBrush fill, Rect rect)
            {
                exporter.BeginDraw();
                SetStroke(stroke);
                SetFill(fill);
                // The exporter takes the lower-left corner, so the rectangle's bottom is the one
                // flipped.
                exporter.DrawRectangle(rect.X + topLeft.X, topLeft.Y - rect.Bottom, rect.Width, rect.Height);
                exporter.EndDraw();
            }

            public override void DrawLine(EmfPen pen, Point p1, Point p2)
            {
                // A line with no pen is not drawn at all.
                if (pen == null)
                    return;
                SetColor(pen.Color);
                exporter.BeginDraw();
                SetStroke(pen);
                exporter.DrawLine(p1.X + topLeft.X, topLeft.Y - p1.Y, p2.X + topLeft.X, topLeft.Y - p2.Y);
                exporter.EndDraw();
            }

            private void SetColor(Color color)
            {
                exporter.SetColor(color.R / 255.0, color.G / 255.0, color.B / 255.0);
            }

            private void SetColorFill(Color color)
            {
                exporter.SetColorFill(color.R / 255.0, color.G / 255.0, color.B / 255.0);
            }

            /// <summary>
            /// Sets the width and colour before calling Stroke; a null pen leaves the current
            /// stroke settings unchanged.
            /// </summary>
            private void SetStroke(EmfPen pen)
            {
                if (pen == null)
                    return;
                exporter.LineWidth(pen.Width);
                SetColor(pen.Color);
                exporter.Stroke();
            }

            /// <summary>
            /// A null brush leaves the shape unfilled by this call.
            /// </summary>
            private void SetFill(EmfBrush brush)
            {
                if (brush == null)
                    return;
                SetColorFill(brush.Color);
                exporter.Fill();
            }

            public override void BeginDrawTextRun(EmfFont font, Color color)
            {
                // Glyph typefaces are cached by font name only, so the first bold/italic
                // combination resolved for a name is reused for later text in that name.
                if (!font2GlyphTypeface.TryGetValue(font.Typeface, out currentGlyphtypeface))
                {
                    Typeface typeface = new Typeface(new FontFamily(font.Typeface), font.Italic ? FontStyles.Italic : FontStyles.Normal, font.Bold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);
                    typeface.TryGetGlyphTypeface(out currentGlyphtypeface);
                    font2GlyphTypeface[font.Typeface] = currentGlyphtypeface;
                }
                
                bool bold = font.Bold;
                bool italic = font.Italic;
                // Flags that WPF could only simulate for this face are cleared, so the exporter is
                // asked for the weight and style the face actually has.
                if (currentGlyphtypeface.StyleSimulations != StyleSimulations.None)
                {
                    switch (currentGlyphtypeface.StyleSimulations)
                    {
                        case StyleSimulations.BoldSimulation:
                            bold = false;
                            break;
                        case StyleSimulations.ItalicSimulation:
                            italic = false;
                            break;
                        case StyleSimulations.BoldItalicSimulation:
                            bold = italic = false;
                            break;
                    }
                }
                
                fontSize = font.Size;
                SetColor(color);
                exporter.SetFont(font.Typeface, bold ? FontWeights.Bold : FontWeights.Normal, italic ? FontStyles.Italic : FontStyles.Normal, fontSize);
                exporter.BeginDrawTextRun();
                // The rotation is applied after the text run begins, so it applies to the glyphs
                // added until EndDrawTextRun.
                exporter.Rotate(font.Angle);
            }

            public override void DrawChar(char c, Point p)
            {
                // Characters are mapped to glyph indexes through the cached glyph typeface; the
                // position is flipped like every other point.
                exporter.AddGlyph(currentGlyphtypeface.CharacterToGlyphMap[c], topLeft.X + p.X, topLeft.Y - p.Y);
            }

            public override void EndDrawTextRun()
            {
                exporter.EndDrawTextRun();
            }

            /// <summary>
            /// Starts a path with stroke and fill settings; the parser follows with MoveTo, LineTo
            /// and CurveTo calls and ends with EndDrawPolygon, which closes the path.
            /// </summary>
            public override void BeginDrawPolygon(EmfPen stroke, EmfBrush fill)
            {
                exporter.BeginDraw();
                SetStroke(stroke);
                SetFill(fill);
            }

            public override void MoveTo(Point p)
            {
                exporter.MoveTo(topLeft.X + p.X, topLeft.Y - p.Y);
            }

            public override void LineTo(Point p)
            {
                exporter.LineTo(topLeft.X + p.X, topLeft.Y - p.Y);
            }

            public override void CurveTo(Point p1, Point p2)
            {
                exporter.CurveTo(topLeft.X + p1.X, topLeft.Y - p1.Y, topLeft.X + p2.X, topLeft.Y - p2.Y);
            }

            public override void EndDrawPolygon()
            {
                exporter.ClosePath();
                exporter.EndDraw();
            }

            public override void DrawImage(byte[] buffer, Rect targetRect)
            {
                // The buffer is wrapped read-only, and every call registers a new image, since
                // nothing caches EMF images.
                int index = exporter.AddImageFromStream(new MemoryStream(buffer, 0, buffer.Length, false, true));

                // The target rectangle's bottom edge (Y + Height) becomes the lower-left corner
                // the exporter expects.
                exporter.DrawImage(index, topLeft.X + targetRect.X, topLeft.Y - targetRect.Y - targetRect.Height, targetRect.Width, targetRect.Height);
            }
        }
        #endregion EMF2PDF convertor
    }
}
