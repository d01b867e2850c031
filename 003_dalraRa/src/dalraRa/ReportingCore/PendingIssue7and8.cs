// TEMPORARY, compile-only: declarations of what 003 still needs from the files of issues 7
// (Excel) and 8 (PDF), so that 003 builds before they land. Issue 7/8's real files replace this
// file (it is then deleted). Nothing here works: every body throws NotSupportedException.
using System;
using System.IO;
using System.Windows.Media.TextFormatting;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using dalraRa.ReportingCoreBase;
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
