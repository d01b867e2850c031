using DocumentFormat.OpenXml.Spreadsheet;

namespace dalraRa.ReportingCore.Excel
{
    /// <summary>
    /// What XLSXCellsHelper reads of one cell: its text and text runs, its reference, its position
    /// and size in pixels and its alignment.
    /// </summary>
    public class XLSXCellProperties
    {
        public string Text;
        public XLSXTextRun[] TextRuns;
        public string CellReference;
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public VerticalAlignmentValues Vertical;
        public HorizontalAlignmentValues Horizontal;

        /// <summary>
        /// One run of a cell's text with its font.
        /// </summary>
        public class XLSXTextRun
        {
            public string Text;
            public string FontName;
            public double FontSize;
            public string RGB;
            public bool Bold;
            public bool Italic;
            // A run without an underline element is not underlined.
            public UnderlineValues Underline = UnderlineValues.None;
        }
    }
}
