// TEMPORARY, compile-only: declarations of what 003 needs from the files of issues 7 (Excel,
// charts) and 8 (PDF), so that 003 builds before they land. Issue 7/8's real files replace this
// file (it is then deleted). Nothing here works: every body throws NotSupportedException, except
// that ChartRenderer keeps its settings and registers its data property, so that the html/zip
// writers and the resolver, which only set them, run.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.TextFormatting;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using dalraRa.ReportingCoreBase;
using Color = System.Windows.Media.Color;
using Table = dalraRa.ReportingCoreBase.Table;

namespace dalraRa.ReportingCore
{
    partial class WriterToExcel2007
    {
        private void WriteElement(OpenXmlElement element)
        {
            throw new NotSupportedException("xlsx output (issue 7)");
        }

        private void WriteImageObject(ImageObject imageObject, int x, int y, TableCell tableCell, bool useCache)
        {
            throw new NotSupportedException("xlsx output (issue 7)");
        }

        private RunProperties CreateRunProperties(TextObject textObject)
        {
            throw new NotSupportedException("xlsx output (issue 7)");
        }
    }

    class ExcelStyleSheetHelper
    {
        public ExcelStyleSheetHelper(Stylesheet stylesheet)
        {
            throw new NotSupportedException("xlsx output (issue 7)");
        }

        public void ApplyStyles()
        {
            throw new NotSupportedException("xlsx output (issue 7)");
        }

        public void SetCellStyle(Cell cell, System.Drawing.Color color)
        {
            throw new NotSupportedException("xlsx output (issue 7)");
        }

        public void SetCellStyle(Cell cell, TableCell tableCell, string numberFormat)
        {
            throw new NotSupportedException("xlsx output (issue 7)");
        }

        public void SetCellStyle(Cell cell, Thick border)
        {
            throw new NotSupportedException("xlsx output (issue 7)");
        }
    }

    class WriterToStrippedExcel2007 : RawDataWriter
    {
        public override void Write()
        {
            throw new NotSupportedException("s.xlsx output (issue 7)");
        }
    }

    partial class WriterToPdf2
    {
        private partial class TextObjectSource
        {
            public override System.Windows.Media.TextFormatting.TextRun GetTextRun(int textSourceCharacterIndex)
            {
                throw new NotSupportedException("pdf output (issue 8)");
            }
        }
    }

    class EmfParser
    {
        public EmfParser(EmfOutput output)
        {
            throw new NotSupportedException("emf charts in pdf output (issue 8)");
        }

        public int Dpi { get; set; }

        public void Parse(Stream stream)
        {
            throw new NotSupportedException("emf charts in pdf output (issue 8)");
        }
    }

    abstract class EmfOutput
    {
        public abstract void DrawRectangle(EmfPen stroke, EmfBrush fill, Rect rect);
        public abstract void DrawLine(EmfPen pen, Point p1, Point p2);
        public abstract void BeginDrawTextRun(EmfFont font, Color color);
        public abstract void DrawChar(char c, Point p);
        public abstract void EndDrawTextRun();
        public abstract void BeginDrawPolygon(EmfPen stroke, EmfBrush fill);
        public abstract void MoveTo(Point p);
        public abstract void LineTo(Point p);
        public abstract void CurveTo(Point p1, Point p2);
        public abstract void EndDrawPolygon();
        public abstract void DrawImage(byte[] buffer, Rect targetRect);
    }

    class EmfPen
    {
        public Color Color { get { throw new NotSupportedException("issue 8"); } }
        public double Width { get { throw new NotSupportedException("issue 8"); } }
    }

    class EmfBrush
    {
        public Color Color { get { throw new NotSupportedException("issue 8"); } }
    }

    class EmfFont
    {
        public string Typeface { get { throw new NotSupportedException("issue 8"); } }
        public bool Bold { get { throw new NotSupportedException("issue 8"); } }
        public bool Italic { get { throw new NotSupportedException("issue 8"); } }
        public double Size { get { throw new NotSupportedException("issue 8"); } }
        public double Angle { get { throw new NotSupportedException("issue 8"); } }
    }
}

namespace dalraRa.ReportingCore.Excel
{
    public class XLSXCellProperties
    {
        public string Text;
        public XLSXTextRun[] TextRuns;
        public string CellReference;
        public int X, Y, Width, Height;
        public VerticalAlignmentValues Vertical;
        public HorizontalAlignmentValues Horizontal;

        public class XLSXTextRun
        {
            public string Text;
            public string FontName;
            public double FontSize;
            public string RGB;
            public bool Bold;
            public bool Italic;
            public UnderlineValues Underline;
        }
    }
}

namespace dalraRa.ReportingCoreBase
{
    public class ChartRenderer
    {
        public static readonly ReportProperty DataProperty = ReportProperty.Register("Data", typeof(DataRecord[]), typeof(ChartRenderer), null);

        public string Format { get; set; }
        public int Dpi { get; set; }
        public FileContainer Directory { get; set; }

        public ImageObject RenderChart(ChartObject chart)
        {
            throw new NotSupportedException("charts (issue 7)");
        }
    }
}

namespace BAPdfExporter
{
    public class PdfExporter
    {
        private static NotSupportedException Pending()
        {
            return new NotSupportedException("pdf output (issue 8)");
        }

        public static void InitLib() { throw Pending(); }
        public PdfExporter() { throw Pending(); }
        public void Init() { throw Pending(); }
        public void NewPage(double width, double height) { throw Pending(); }
        public int AddImageFromStream(Stream stream) { throw Pending(); }
        public void DrawImage(int index, double x, double y, double width, double height) { throw Pending(); }
        public void AddSWF(string name, string path, string flashVars, double x, double y, double width, double height) { throw Pending(); }
        public void AddJavaScript(string script) { throw Pending(); }
        public void Save(string path) { throw Pending(); }
        public void Close() { throw Pending(); }
        public void BeginDraw() { throw Pending(); }
        public void EndDraw() { throw Pending(); }
        public void SetColor(double r, double g, double b) { throw Pending(); }
        public void SetColorFill(double r, double g, double b) { throw Pending(); }
        public void DrawRectangle(double x, double y, double width, double height) { throw Pending(); }
        public void Fill() { throw Pending(); }
        public void Stroke() { throw Pending(); }
        public void Clip() { throw Pending(); }
        public void CancelClip() { throw Pending(); }
        public void LineWidth(double width) { throw Pending(); }
        public void DrawLine(double x1, double y1, double x2, double y2) { throw Pending(); }
        public void MoveTo(double x, double y) { throw Pending(); }
        public void LineTo(double x, double y) { throw Pending(); }
        public void CurveTo(double x1, double y1, double x2, double y2) { throw Pending(); }
        public void ClosePath() { throw Pending(); }
        public void SetFont(string face, FontWeight weight, FontStyle style, double size) { throw Pending(); }
        public void BeginDrawTextRun() { throw Pending(); }
        public void EndDrawTextRun() { throw Pending(); }
        public void Rotate(double angle) { throw Pending(); }
        public void AddGlyph(int glyphIndex, double x, double y) { throw Pending(); }
        public void SetHyperlinkRect(string url, double x, double y, double width, double height) { throw Pending(); }
    }
}
