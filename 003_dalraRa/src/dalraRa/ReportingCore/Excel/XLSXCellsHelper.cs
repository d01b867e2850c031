/*
 * Reads an XLSX workbook cell by cell with the Open XML SDK and turns each cell that has a value
 * into text runs, font properties, alignment and a pixel rectangle, then compares two such
 * workbooks and highlights the mismatches. XLSXCellsHelper is stateful: GetCellsEnumerator walks
 * every sheet, rebuilding the pixel grid and merge map for each one and setting the current cell,
 * and GetCurrentCellValue and MarkCell act on whichever cell the enumerator last yielded.
 * XLSXComparer drives two helpers in lockstep, pairs cells by their order in the files, logs each
 * difference, and gives differing test cells a solid fill that is saved into the test document
 * when the comparison fails.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;



namespace dalraRa.ReportingCore.Excel
{
    /// <summary>
    /// Helps to work with XLSX-file's cells
    /// </summary>
    class XLSXCellsHelper
    {
        private SpreadsheetDocument m_document;
        private WorkbookPart m_workbookPart;
        private WorksheetPart m_worksheetPart;
        private Sheet m_currentSheet;
        // Current cell in the WorksheetPart
        private Cell m_currentCell;
        /// <summary>
        /// Pixel grid of the sheet being enumerated; InitVirtualSheet rebuilds it for each sheet,
        /// so positions are relative to that sheet only.
        /// </summary>
        private VirtualExcelSheet m_virtualSheet;

        // Dictionary to get content of the shared string table by indicies
        private SharedStringItem[] m_sharedStringsValues;

        // Cached fonts
        private Font[] m_fonts;
        // Cached cell formats
        private CellFormat[] m_styles;
        // Fills stylesheet
        private Fills m_fills;

        /// <summary>
        /// Maps the top-left reference of each merged range to its bottom-right reference, e.g.
        /// "A1:C2" is stored as A1 -&gt; C2.
        /// </summary>
        private Dictionary<string, string> m_merges = new Dictionary<string, string>();

        /// <summary>
        /// Fill element and its stylesheet index per ARGB color string, so repeated marks with one
        /// color reuse a single fill instead of appending new ones.
        /// </summary>
        private Dictionary<string, Fill> m_color2Fill = new Dictionary<string, Fill>();
        private Dictionary<string, uint> m_color2FillIdx = new Dictionary<string, uint>();

        /// <summary>
        /// Creates helper for specified spreadsheed document
        /// </summary>
        /// <param name="document">SpreadsheetDocument to create helper for</param>
        public XLSXCellsHelper(SpreadsheetDocument document)
        {
            m_document = document;
            m_workbookPart = m_document.WorkbookPart;
            // Workbooks without a shared string part get an empty table instead of null.
            m_sharedStringsValues = m_workbookPart.SharedStringTablePart != null
                ? m_workbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ToArray()
                : new SharedStringItem[0];
            var ss = m_workbookPart.WorkbookStylesPart.Stylesheet;
            // Fonts and cell formats are collected into arrays once; formats that MarkCell appends
            // later go into the stylesheet but not into m_styles.
            m_fonts = ss.Fonts.Cast<Font>().ToArray();
            m_styles = ss.CellFormats.Elements<CellFormat>().ToArray();
            m_fills = ss.Fills;
        }

        /// <summary>
        /// Lays down pixel boundaries for the current m_worksheetPart: one column boundary per
        /// index in each Column element's Min..Max range, and one row boundary per row, with row
        /// indices missing between row elements filled at the default height. Example: row 1 at
        /// 15pt and row 4 without a height give 20 and 17 pixels (12.75pt is 17), so the boundaries
        /// are 0, 20, 37, 54, 71.
        /// </summary>
        private void InitVirtualSheet()
        {
            m_virtualSheet = new VirtualExcelSheet();
            var cols = m_worksheetPart.Worksheet.Descendants<Column>();
            int virtualX = 0;
            m_virtualSheet.AddColumnBoundary(virtualX);
            foreach (var col in cols)
            {
                // Width is in character units: 8.43 becomes (int)63.225 = 63 pixels, and every
                // index from Min to Max gets that width.
                int boundsWidth = SymbolsToPixels(col.Width);
                for (uint i = col.Min; i <= col.Max; i++)
                {
                    virtualX += boundsWidth;
                    m_virtualSheet.AddColumnBoundary(virtualX);
                }
            }

            var rows = m_worksheetPart.Worksheet.Descendants<Row>();
            int heightDefault = PointsToPixels(12.75);
            List<KeyValuePair<int, int>> rowHeights = new List<KeyValuePair<int, int>>();
            
            foreach (var row in rows)
            {
                int boundaryHeight = row.Height != null && row.Height.HasValue ? PointsToPixels(row.Height.Value) : heightDefault;
                rowHeights.Add(new KeyValuePair<int,int>((int)row.RowIndex.Value, boundaryHeight));
            }
            // Row elements are sorted by index so that gaps can be filled in ascending order.
            rowHeights.Sort((x, y) => x.Key.CompareTo(y.Key));
            int virtualY = 0;
            m_virtualSheet.AddRowBoundary(virtualY);
            // A sheet with no row elements lays down only the initial boundary.
            int lastRow = rowHeights.Count > 0 ? rowHeights[0].Key : 0;
            for (int i = 0; i < rowHeights.Count; i++)
            {
                int currRow = rowHeights[i].Key;
                int currHeight = rowHeights[i].Value;

                // Adds a default-height boundary for each row index absent between the previous
                // row element and this one; rows 1 and 4 add boundaries for rows 2 and 3.
                for (int j = lastRow + 1; j < currRow; j++)
                {
                    virtualY += heightDefault;
                    m_virtualSheet.AddRowBoundary(virtualY);
                }

                virtualY += currHeight;
                m_virtualSheet.AddRowBoundary(virtualY);

                lastRow = currRow;
            }

            m_virtualSheet.CalculateBoundaries();
        }

        private void ParseMergeCells()
        {
            foreach(var merge in m_worksheetPart.Worksheet.Descendants<MergeCell>())
            {
                // A reference such as "B2:D5" splits into "B2" and "D5"; a later merge with the
                // same top-left cell overwrites the earlier one.
                var refs = merge.Reference.Value.Split(':');
                m_merges[refs[0]] = refs[1];
            }
        }

        /// <summary>
        /// Returns enumerator for all cells in the document
        /// </summary>
        /// <returns>Enumerator for all cells in the document</returns>
        public IEnumerator<Cell> GetCellsEnumerator()
        {
            // Being an iterator, this runs nothing until the first MoveNext. Each sheet's grid and
            // merge map are built before its first cell is yielded, so GetCurrentCellValue and
            // MarkCell refer to the cell yielded by the latest MoveNext.
            var sheets = m_workbookPart.Workbook.Descendants<Sheet>();
            foreach (Sheet sheet in sheets)
            {
                m_currentSheet = sheet;
                m_worksheetPart = (WorksheetPart)m_workbookPart.GetPartById(m_currentSheet.Id);
                InitVirtualSheet();
                ParseMergeCells();
                // Cells without a CellValue element are skipped, so cells that are only styled
                // never reach the comparison; cells come in the order they appear in the sheet
                // XML.
                foreach (Cell cell in m_worksheetPart.Worksheet.Descendants<Cell>().Where(x => x.CellValue != null))
                {
                    m_currentCell = cell;
                    yield return m_currentCell;
                }
            }
        }

        /// <summary>
        /// Gets XLSXCellProperties for the current cell
        /// </summary>
        /// <returns>Properties for the current cell</returns>
        public XLSXCellProperties GetCurrentCellValue()
        {
            XLSXCellProperties result = new XLSXCellProperties();
            // For shared strings the CellValue holds an index into the shared string table rather
            // than the text itself.
            if (m_currentCell.DataType != null && m_currentCell.DataType.Value == CellValues.SharedString)
            {
                int index = int.Parse(m_currentCell.CellValue.Text);
                if (m_sharedStringsValues[index].ChildElements != null)
                {
                    // Each child of the shared string item becomes one run: a rich-text Run
                    // carries its own properties, a plain Text child takes the font from the
                    // cell's format, and any other kind of child leaves a run with default values
                    // only.
                    int len = m_sharedStringsValues[index].ChildElements.Count;
                    XLSXCellProperties.XLSXTextRun[] runs = new XLSXCellProperties.XLSXTextRun[len];
                    result.TextRuns = runs;
                    // Text is the item's whole inner text, i.e. all runs joined together.
                    result.Text = m_sharedStringsValues[index].InnerText;
                    for (int i = 0; i < len; i++)
                    {
                        runs[i] = new XLSXCellProperties.XLSXTextRun();
                        var child = m_sharedStringsValues[index].ChildElements[i];
                        if (child is Run)
                        {
                            var run = (Run)child;
                            runs[i].Text = run.InnerText;
                            foreach (var fonts in run.Descendants<RunProperties>())
                            {
                                PopulateTextRun(fonts, runs[i]);
                            }
                        }
                        else if (child is DocumentFormat.OpenXml.Spreadsheet.Text)
                        {
                            PopulateTextPropertiesFromCurrentCell(runs[i]);
                            runs[i].Text = (child as DocumentFormat.OpenXml.Spreadsheet.Text).Text;
                        }
                    }
                }
            }
            else
            {
                // Values that are not shared strings, such as numbers, produce one run whose text
                // is the raw stored value, e.g. "3.5", with the font from the cell's format.
                XLSXCellProperties.XLSXTextRun run = new XLSXCellProperties.XLSXTextRun();
                PopulateTextPropertiesFromCurrentCell(run);
                run.Text = m_currentCell.CellValue.Text;
                result.Text = run.Text;
                result.TextRuns = new XLSXCellProperties.XLSXTextRun[] { run };
            }

            string refs = m_currentCell.CellReference;
            result.CellReference = refs;

            int width, height;
            m_virtualSheet.GetExcelCellBoundaries(refs, out result.X, out result.Y, out width, out height);
            string refMerge;
            // For the top-left cell of a merged range, the size stretches to the far edge of the
            // bottom-right cell: with A1 at X 0 and C2 at X 126 with width 63, the width is 126 +
            // 63 - 0 = 189.
            if (m_merges.TryGetValue(refs, out refMerge))
            {
                int x, y, w, h;
                m_virtualSheet.GetExcelCellBoundaries(refMerge, out x, out y, out w, out h);
                result.Width = x + w - result.X;
                result.Height = y + h - result.Y;
            }
            else
            {
                result.Width = width;
                result.Height = height;
            }
            // A cell without a style index uses the default style 0.
            uint styleIdx = m_currentCell.StyleIndex != null ? m_currentCell.StyleIndex.Value : 0;
            var style = m_styles[styleIdx];
            // Alignment keeps the property defaults when the format has no Alignment element or
            // the attribute is absent.
            if (style.Alignment != null)
            {
                if (style.Alignment.Vertical != null && style.Alignment.Vertical.HasValue)
                    result.Vertical = (VerticalAlignmentValues)(style.Alignment.Vertical);
                if (style.Alignment.Horizontal != null && style.Alignment.Horizontal.HasValue)
                    result.Horizontal = (HorizontalAlignmentValues)(style.Alignment.Horizontal);
            }
            return result;
        }

        /// <summary>
        /// Fills a run from the font of the current cell's format. FontName is set afterwards
        /// because a stylesheet Font names its face with a FontName child, which PopulateTextRun
        /// does not match; it only looks for RunFont.
        /// </summary>
        private void PopulateTextPropertiesFromCurrentCell(XLSXCellProperties.XLSXTextRun textRun)
        {
            uint styleIdx = m_currentCell.StyleIndex != null ? m_currentCell.StyleIndex.Value : 0;
            var style = m_styles[styleIdx];
            var font = m_fonts[(int)style.FontId.Value];
            PopulateTextRun(font, textRun);
            textRun.FontName = font.FontName.Val.Value;
        }

        /// <summary>
        /// Populates text run's properties from the element
        /// </summary>
        /// <param name="elem">OpenXMLElement to get properies from</param>
        /// <param name="textRunProps">TextRun to populater properties to</param>
        private void PopulateTextRun(OpenXmlElement elem, XLSXCellProperties.XLSXTextRun textRunProps)
        {
            // Children not listed below are ignored, so theme or indexed colors leave RGB
            // unchanged; only an explicit Rgb attribute sets it.
            foreach (var child in elem.ChildElements)
            {
                if (child is FontSize)
                {
                    textRunProps.FontSize = (child as FontSize).Val;
                }
                else if (child is RunFont)
                {
                    textRunProps.FontName = (child as RunFont).Val.Value;
                }
                else if (child is Color)
                {
                    if ((child as Color).Rgb != null)
                    {
                        textRunProps.RGB = (child as Color).Rgb.Value;
                    }
                }
                else if (child is Bold)
                {
                    // An empty bold element with no Val still means bold, hence the true default.
                    textRunProps.Bold = GetBoolProperty(child as BooleanPropertyType, true);
                }
                else if (child is Italic)
                {
                    textRunProps.Italic = GetBoolProperty(child as BooleanPropertyType, true);
                }
                else if (child is Underline)
                {
                    if ((child as Underline).Val != null)
                    {
                        textRunProps.Underline = (child as Underline).Val.Value;
                    }
                    else
                    {
                        // An Underline element without a value means single underline.
                        textRunProps.Underline = UnderlineValues.Single;
                    }
                }
            }
        }

        /// <summary>
        /// Gets value of the Boolean property
        /// </summary>
        /// <param name="prop">Property to get value from</param>
        /// <param name="defaultValue">Value to use if property isn't set</param>
        /// <returns>Value of the property or default value if it isn't set</returns>
        private bool GetBoolProperty(BooleanPropertyType prop, bool defaultValue = false)
        {
            if (prop.Val == null)
            {
                return defaultValue;
            }
            return prop.Val.Value;
        }

        /// <summary>
        /// Converts size of a cell from symbols to device-independent points
        /// </summary>
        /// <param name="symbols">Size in symbols units</param>
        /// <returns>Value in device-independent points</returns>
        private int SymbolsToPixels(double symbols)
        {
            // Never returns less than one pixel, even for zero or tiny widths.
            return Math.Max((int)(symbols * 7.5), 1);
        }

        /// <summary>
        /// Converts size of a cell from points to pixels
        /// </summary>
        /// <param name="points">Size in points</param>
        /// <returns>Value in pixels</returns>
        private int PointsToPixels(double points)
        {
            // Zero points stays zero, while any other value yields at least one pixel; 15 points
            // gives 15 * 96 / 72 = 20.
            if (points == 0)
            {
                return 0;
            }
            return Math.Max((int)(points * 96 / 72), 1);
        }

        /// <summary>
        /// Highlights the current cell with a solid fill in the given ARGB color by giving it a new
        /// cell format. The fill for each color is created once and cached. Each call clones the
        /// cell's current format, points the clone at that fill and appends it, so every call adds
        /// one CellFormat and, after repeated marks, the last color is the one shown.
        /// </summary>
        public void MarkCell(string color)
        {
            // Any exception while marking is caught and discarded, so a failed mark never
            // interrupts the comparison.
            try
            {

                Fill fill = null;
                uint idx = uint.MaxValue;
                if (!m_color2Fill.TryGetValue(color, out fill) ||
                    !m_color2FillIdx.TryGetValue(color, out idx))
                {
                    fill = CreateFill(color);
                    m_color2Fill[color] = fill;
                    // The new fill's index is the count before appending, and the Count attribute
                    // is kept equal to the number of fills.
                    idx = (uint)m_workbookPart.WorkbookStylesPart.Stylesheet.Fills.ChildElements.Count;
                    m_workbookPart.WorkbookStylesPart.Stylesheet.Fills.Append(fill);
                    m_workbookPart.WorkbookStylesPart.Stylesheet.Fills.Count = idx + 1;
                    m_color2FillIdx[color] = idx;
                }

                uint styleIdx = m_currentCell.StyleIndex.Value;
                // Cloning keeps the existing font, border, number format and alignment, so only
                // the fill changes.
                var currStyle = (CellFormat)(m_workbookPart.WorkbookStylesPart.Stylesheet.CellFormats.ChildElements[(int)styleIdx] as CellFormat).Clone();
                currStyle.FillId = idx;
                currStyle.ApplyFill = true;

                // Same append pattern as for fills: the new format's index is the old count, and
                // the cell is pointed at it.
                uint styleIdNew = (uint)m_workbookPart.WorkbookStylesPart.Stylesheet.CellFormats.ChildElements.Count;
                m_workbookPart.WorkbookStylesPart.Stylesheet.CellFormats.Append(currStyle);
                m_workbookPart.WorkbookStylesPart.Stylesheet.CellFormats.Count = styleIdNew + 1;
                m_currentCell.StyleIndex = new UInt32Value() { Value = styleIdNew };
            }
            catch { }
        }

        /// <summary>
        /// Spreadsheet fills need a PatternFill; a solid pattern shows its foreground color, given
        /// as an ARGB hex string such as "FFFF0000".
        /// </summary>
        private Fill CreateFill(string rgb)
        {
            var fill = new Fill();
            var patternFill = new PatternFill()
            {
                PatternType = PatternValues.Solid
            };
            var fill_color = new ForegroundColor() { Rgb = rgb };
            patternFill.Append(fill_color);
            fill.Append(patternFill);
            return fill;
        }
    }

    public class XLSXComparer
    {
        private StreamWriter m_logFile;
        /// <summary>
        /// Gets or sets path to the comparison file
        /// </summary>
        public string CmpXLSXPath { get; set; }

        /// <summary>
        /// Gets or sets log file's StreamWriter
        /// </summary>
        public StreamWriter LogFile { get; set; }

        /// <summary>
        /// Gets name of the test
        /// </summary>
        public string TestName { get; private set; }

        /// <summary>
        /// Creates comparer
        /// </summary>
        /// <param name="testName"></param>
        public XLSXComparer(string testName)
        {
            TestName = testName;
        }

        /// <summary>
        /// Compares 2 XLSX files
        /// </summary>
        /// <param name="baseXLSX">Path to XLSX to use as base with true values</param>
        /// <param name="testXLSX">Path to XLSX to check agains base</param>
        /// <returns>True if files passed test, false otherwise</returns>
        public bool Compare(string baseXLSX, string testXLSX)
        {
            bool passed = true;

            WriteLogHeader(baseXLSX, testXLSX);

            try
            {
                string testCopy;
                // When CmpXLSXPath is set, the test file is copied there and only the copy is
                // opened for writing, so marks never touch testXLSX; otherwise the test file
                // itself is opened writable, and a failed comparison saves the marks into it.
                if (!string.IsNullOrEmpty(CmpXLSXPath))
                {               
                    if (File.Exists(CmpXLSXPath))
                    {
                        // File.Copy without the overwrite flag throws if the destination exists,
                        // so an earlier copy is removed first.
                        File.Delete(CmpXLSXPath);
                    }
                    File.Copy(testXLSX, CmpXLSXPath);
                    testCopy = CmpXLSXPath;
                }
                else
                {
                    testCopy = testXLSX;                  
                }

                // The base document is opened read-only; only the test document receives fills.
                using (SpreadsheetDocument documentBase = SpreadsheetDocument.Open(baseXLSX, false))
                {
                    using (SpreadsheetDocument documentTest = SpreadsheetDocument.Open(testCopy, true))
                    {
                        XLSXCellsHelper helperBase = new XLSXCellsHelper(documentBase);
                        var enumeratorBase = helperBase.GetCellsEnumerator();
                        XLSXCellsHelper helperTest = new XLSXCellsHelper(documentTest);
                        var enumeratorTest = helperTest.GetCellsEnumerator();

                        // The base cells drive the loop: each base cell is paired with the next
                        // test cell by enumeration order, not by reference, and test cells left
                        // over after the base runs out are not checked.
                        while (enumeratorBase.MoveNext())
                        {
                            var baseCell = enumeratorBase.Current;
                            if (!enumeratorTest.MoveNext())
                            {
                                // A test document with fewer cells fails the comparison, which
                                // stops at the first base cell with no partner.
                                LogAddMessage(string.Format("Cannot find cell '{0}' in test data", baseCell.CellReference));
                                passed = false;
                                break;
                            }
                            var testCell = enumeratorTest.Current;

                            // Values are read right after both MoveNext calls, while each helper's
                            // current cell is the one just yielded; CompareCells then marks the
                            // test helper's current cell.
                            var baseCellValue = helperBase.GetCurrentCellValue();
                            var testCellValue = helperTest.GetCurrentCellValue();
                            if (!CompareCells(baseCellValue, testCellValue, helperTest))
                            {
                                passed = false;
                            }
                        }
                        // Saving on failure keeps the fills added by MarkCell; a passing
                        // comparison adds no marks.
                        if (!passed)
                        {
                            documentTest.WorkbookPart.Workbook.Save();
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                // Any failure while copying, opening or reading the files is logged with its stack
                // trace and counts as a failed comparison.
                LogAddMessage(ex.ToString());
                passed = false;
            }
            return passed;
        }

        /// <summary>
        /// Checks one cell pair and returns false on any difference, logging every difference
        /// instead of stopping at the first. Mismatches in run count, alignment or text position
        /// mark the test cell with FFFF0000, and per-run property mismatches mark it with FFFF00FF.
        /// Because every mark appends a new format, the color of the last mismatch found is the one
        /// that remains.
        /// </summary>
        private bool CompareCells(XLSXCellProperties baseCellValue, XLSXCellProperties testCellValue, XLSXCellsHelper helperTest)
        {
            bool result = true;
            // With different run counts the runs cannot be paired, so all per-run checks are
            // skipped.
            if (baseCellValue.TextRuns.Length != testCellValue.TextRuns.Length)
            {
                LogAddMessage("baseCellValue.TextRuns.Length != testCellValue.TextRuns.Length");
                helperTest.MarkCell("FFFF0000");
                result = false;
            }
            else
            {
                for (int j = 0; j < baseCellValue.TextRuns.Length; j++)
                {
                    var baseTextRun = baseCellValue.TextRuns[j];
                    var testTextRun = testCellValue.TextRuns[j];
                    if (baseTextRun.Bold != testTextRun.Bold)
                    {
                        LogAddMessage(String.Format("'Bold' are different. Base Cell({0}): '{1}', Test Cell({2}): '{3}'",
                            baseCellValue.CellReference, baseTextRun.Bold,
                            testCellValue.CellReference, testTextRun.Bold));
                        result = false;
                        helperTest.MarkCell("FFFF00FF");
                    }

                    if (baseTextRun.FontName != testTextRun.FontName)
                    {
                        LogAddMessage(String.Format("'FontName' are different. Base Cell({0}): '{1}', Test Cell({2}): '{3}'",
                            baseCellValue.CellReference, baseTextRun.FontName,
                            testCellValue.CellReference, testTextRun.FontName));
                        result = false;
                        helperTest.MarkCell("FFFF00FF");
                    }

                    if (baseTextRun.FontSize != testTextRun.FontSize)
                    {
                        LogAddMessage(String.Format("'FontSize' are different. Base Cell({0}): {1}, Test Cell({2}): {3}",
                            baseCellValue.CellReference, baseTextRun.FontSize,
                            testCellValue.CellReference, testTextRun.FontSize));
                        result = false;
                        helperTest.MarkCell("FFFF00FF");
                    }

                    if (baseTextRun.Italic != testTextRun.Italic)
                    {
                        LogAddMessage(String.Format("'Italic' are different. Base Cell({0}): '{1}', Test Cell({2}): '{3}'",
                            baseCellValue.CellReference, baseTextRun.Italic,
                            testCellValue.CellReference, testTextRun.Italic));
                        result = false;
                        helperTest.MarkCell("FFFF00FF");
                    }

                    if (baseTextRun.Underline != testTextRun.Underline)
                    {
                        LogAddMessage(String.Format("'Underline' are different. Base Cell({0}): '{1}', Test Cell({2}): '{3}'",
                            baseCellValue.CellReference, baseTextRun.Underline,
                            testCellValue.CellReference, testTextRun.Underline));
                        result = false;
                        helperTest.MarkCell("FFFF00FF");
                    }

                    // Texts that differ as strings still pass when both parse as doubles in the
                    // current culture and differ by less than 1e-13, e.g. "3" and "3.00".
                    if (baseTextRun.Text != testTextRun.Text)
                    {
                        bool textParsed = false;
                        double baseVal, testVal;
                        if (double.TryParse(baseTextRun.Text, out baseVal) &&
                            double.TryParse(testTextRun.Text, out testVal))
                        {
                            textParsed = Math.Abs(baseVal - testVal) < 1e-13;
                        }
                        if (!textParsed)
                        {
                            LogAddMessage(String.Format("'Text' are different. Base Cell({0}): '{1}', Test Cell({2}): '{3}'",
                                baseCellValue.CellReference, baseTextRun.Text,
                                testCellValue.CellReference, testTextRun.Text));
                            result = false;
                            helperTest.MarkCell("FFFF00FF");
                        }                    
                    }

                    // RGB is set only from explicit Rgb colors, so runs whose colors are not
                    // explicit RGB values both keep the default and compare as equal.
                    if (baseTextRun.RGB != testTextRun.RGB)
                    {
                        LogAddMessage(String.Format("Text colors are different. Base Cell({0}): '{1}', Test Cell({2}): '{3}'",
                            baseCellValue.CellReference, baseTextRun.RGB,
                            testCellValue.CellReference, testTextRun.RGB));
                        result = false;
                        helperTest.MarkCell("FFFF00FF");
                    }
                }
            }

            if (baseCellValue.Horizontal != testCellValue.Horizontal)
            {
                LogAddMessage(String.Format("Horizontal alignments are different. Base Cell({0}): {1}, Test Cell({2}): {3}",
                    baseCellValue.CellReference, baseCellValue.Horizontal,
                    testCellValue.CellReference, testCellValue.Horizontal));
                helperTest.MarkCell("FFFF0000");
                result = false;
            }

            if (baseCellValue.Vertical != testCellValue.Vertical)
            {
                LogAddMessage(String.Format("Vertical alignments are different. Base Cell({0}): {1}, Test Cell({2}): {3}",
                    baseCellValue.CellReference, baseCellValue.Vertical,
                    testCellValue.CellReference, testCellValue.Vertical));
                helperTest.MarkCell("FFFF0000");
                result = false;
            }

            // Compares the anchor point where the text is aligned rather than the cell origin,
            // allowing up to 5 pixels of drift on each axis: centered anchors at X 131 and 135
            // pass, while 131 and 137 fail.
            int baseX;
            int baseY;
            int testX;
            int testY;
            GetTextPointPosition(baseCellValue, out baseX, out baseY);
            GetTextPointPosition(testCellValue, out testX, out testY);
            if (Math.Abs(baseX - testX) > 5 || Math.Abs(baseY - testY) > 5)
            {
                LogAddMessage(String.Format("Words '{0}' have different position in test data. Base Cell({1}), Test Cell({2})", baseCellValue.Text, baseCellValue.CellReference, testCellValue.CellReference));
                result = false;
                helperTest.MarkCell("FFFF0000");
            }
            return result;
        }

        /// <summary>
        /// Estimates center of a cell with specified properties
        /// </summary>
        /// <param name="cellValue">Properties of a cell</param>
        /// <param name="textPositionX">Position of the cell's center by X axis</param>
        /// <param name="textPositionY">Position of the cell's center by Y axis</param>
        private void GetTextPointPosition(XLSXCellProperties cellValue, out int textPositionX, out int textPositionY)
        {
            // Center uses integer halving, so X 100 with width 63 gives 100 + 31 = 131. Every
            // horizontal value other than Center and Right, including unset, anchors at the left
            // edge, and every vertical value other than Center and Bottom anchors at the top.
            switch (cellValue.Horizontal)
            {
                case DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Center:
                    textPositionX = cellValue.X + cellValue.Width / 2;
                    break;
                case DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Right:
                    textPositionX = cellValue.X + cellValue.Width;
                    break;
                default:
                    textPositionX = cellValue.X;
                    break;
            }
            switch (cellValue.Vertical)
            {
                case DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Center:
                    textPositionY = cellValue.Y + cellValue.Height / 2;
                    break;
                case DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Bottom:
                    textPositionY = cellValue.Y + cellValue.Height;
                    break;
                default:
                    textPositionY = cellValue.Y;
                    break;
            }
        }

        /// <summary>
        /// Writes comparison log's header
        /// </summary>
        /// <param name="basePath">Path to the basefile</param>
        /// <param name="testPath">Path to the test file</param>
        private void WriteLogHeader(string basePath, string testPath)
        {
            // Each header line starts with a $ tag for the test name, timestamp, base path and
            // test path, followed by a blank line; later messages use the $MSG tag.
            LogAddString("$TN: ");
            LogAddLine(TestName);
            LogAddString("$DT: ");
            LogAddLine(DateTime.Now.ToString());
            LogAddString("$BASE:");
            LogAddLine(basePath);
            LogAddString("$TEST:");
            LogAddLine(testPath);
            LogNewLine();
        }

        /// <summary>
        /// Adds specified string to the comparison log
        /// </summary>
        /// <param name="str">A string to add to log</param>
        private void LogAddString(string str)
        {
            // Logging is optional: with no LogFile, every log call does nothing.
            if (LogFile == null)
            {
                return;
            }
            LogFile.Write(str);
        }

        /// <summary>
        /// Addes specified string as a new line to the comparison log
        /// </summary>
        /// <param name="str">A string to add to log as a new line</param>
        private void LogAddLine(string str)
        {
            if (LogFile == null)
            {
                return;
            }
            LogFile.WriteLine(str);
        }

        /// <summary>
        /// Adds an empty line to the comparison log
        /// </summary>
        private void LogNewLine()
        {
            LogAddLine("");
        }

        /// <summary>
        /// Adds rule processing result to the comparison log
        /// </summary>
        private void LogAddMessage(string p)
        {
            LogAddLine("$MSG " + p);
        }
    }
}
