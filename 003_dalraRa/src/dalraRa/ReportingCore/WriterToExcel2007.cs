/*
 * Turns a laid-out report into an Excel 2007 workbook in two passes per subreport. The measurement
 * calls (StartMeasureSubreport, MeasureSection, MeasureSkip) record row and column boundaries in a
 * VirtualExcelSheet stored under the subreport index. The writing calls (StartSubreport,
 * WriteSection, WriteSkip, StartNewPage) walk the same Y positions and turn those boundaries into
 * rows, merged ranges and cells. Each subreport becomes its own worksheet, streamed through an
 * OpenXmlWriter: the sheet is opened down to sheetData, each section's rows are cached and flushed
 * in row order when the next section starts, and merges, hyperlinks, margins, page setup, breaks
 * and drawings are appended when the sheet is finalized. Close applies the collected styles,
 * finalizes the last sheet and saves the package to the output stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Globalization;
using System.IO.Compression;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

// OpenXML SDK 2.5 reference
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using A = DocumentFormat.OpenXml.Drawing;
using XDR = DocumentFormat.OpenXml.Drawing.Spreadsheet;
using Color = System.Drawing.Color;
using PageSetup = dalraRa.ReportingCoreBase.PageSetup;
using Table = dalraRa.ReportingCoreBase.Table;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Writer to the Excel-2007 XML format.
    /// </summary>
    partial class WriterToExcel2007 : LayoutWriter
    {
        /// <summary>
        /// Next number for CreateNewRelationshipID. It starts at 1 and is shared by the styles,
        /// shared-string, worksheet, drawings and hyperlink relationships of the whole workbook.
        /// </summary>
        private int m_curRelationshipID = 1;

        /// <summary>
        /// Chart renderer.
        /// </summary>
        private ChartRenderer chartRenderer;

        /// <summary>
        /// RelationshipId format string
        /// </summary>
        private const string RelationshipIdFormat = "rId{0}";

        /// <summary>
        /// Excel-2007 document wrapper object for libraryDocumentPart based on System.IO.Package implementation of the Open XML file format.
        /// </summary>
        private SpreadsheetDocument m_excelDoc;

        /// <summary>
        /// Workbook part object of the Open XML file format.
        /// </summary>
        private WorkbookPart m_workbookPart;

        /// <summary>
        /// Page setup of the subreport being written, stored by StartSubreport; its Margin becomes
        /// pageMargins when the sheet is finalized.
        /// </summary>
        private PageSetup m_pageSetup;

        /// <summary>
        /// Worksheet part object of the Open XML file format.
        /// </summary>
        private WorksheetPart m_worksheetPart;

        /// <summary>
        /// Table's horizontal page breaks (most cases each region row is a horizontal page break).
        /// </summary>
        private RowBreaks m_rowBreaks;
        /// <summary>
        /// Number of Break entries added to m_rowBreaks for the current sheet. InitNewSheet resets
        /// it, StartNewPage caps it at 1022, and it is written as ManualBreakCount.
        /// </summary>
        private uint m_pageBreaksCount;

        /// <summary>
        /// DrawingsPart object of the Open XML file format.
        /// </summary>
        private DrawingsPart m_drawingsPart;

        /// <summary>
        /// Hyperlinks are added to report in different places so collect them all first
        /// and write them at the end.
        /// </summary>
        private Hyperlinks m_hyperlinks;

        /// <summary>
        /// Sheets part of worksheets.
        /// </summary>
        private Sheets m_sheets;

        /// <summary>
        /// Vertical offset of the current section from the top of the current subreport, in the
        /// same units as section and row heights. Both passes reset it and advance it identically,
        /// so a given Y resolves to the same grid row while writing as it did while measuring.
        /// </summary>
        private int m_totalReportY;

        /// <summary>
        /// Grid of row and column boundaries for the subreport currently being measured or written.
        /// </summary>
        private VirtualExcelSheet m_virtualWorksheet;
        /// <summary>
        /// Grids built during measurement, keyed by subreport index. SortedList.Add throws on a
        /// duplicate index, and StartSubreport throws for an index that was never measured. Close
        /// clears the list.
        /// </summary>
        private SortedList<int, VirtualExcelSheet> m_virtualWorksheets = new SortedList<int, VirtualExcelSheet>();

        /// <summary>
        /// Merge Cells collection
        /// </summary>
        private MergeCells m_mergeCells;

        /// <summary>
        /// SharedStringTable object of the Open XML file format.
        /// </summary>
        private SharedStringTable m_sharedStringTable;

        /// <summary>
        /// SharedStringTable count.
        /// </summary>
        private int m_sharedStringTableItemsCount;

        /// <summary>
        /// Stylesheet helper object.
        /// </summary>
        private ExcelStyleSheetHelper m_styleHelper;

        /// <summary>
        /// File stream.
        /// </summary>
        private Stream m_output;

        /// <summary>
        /// Dictionary of data rows for the last section written.
        /// rows are written in a separate pass.
        /// </summary>
        private Dictionary<int, Row> m_rowIndexToRowForCurrentSection = new Dictionary<int, Row>(200);
        /// <summary>
        /// Next SheetId, also used for the "SheetN" name. It starts at 1 and is not reset by Close.
        /// </summary>
        private uint m_curSheetID = 1;

        /// <summary>
        /// Dictionaty of cell to border.
        /// cell borders are written in a separate pass.
        /// </summary>
        private Dictionary<string, Thick> m_cell2Border = new Dictionary<string, Thick>();

        /// <summary>
        /// Object ID used for image entities.
        /// </summary>
        private uint m_imageObjectId;

        /// <summary>
        /// Image ID used for image entities.
        /// </summary>
        private uint m_imageSourceId;

        /// <summary>
        /// Source image cache.
        /// </summary>
        private Cache<FileSource, string> m_imageSourceCache;

        /// <summary>
        /// Saxs writer of current worksheet.
        /// </summary>
        private OpenXmlWriter m_saxWriterOfCurSheet;

        /// <summary>
        /// True until the first StartSubreport creates the package. Close sets it back, so the next
        /// report opens a new output.
        /// </summary>
        private bool m_firstSubreport = true;

        public WriterToExcel2007()
        {
            // The cache receives AddImageSource as the method that produces a relationship id for
            // a FileSource.
            m_imageSourceCache = new Cache<FileSource, string>(AddImageSource);
            m_firstSubreport = true;
        }

        #region LayoutWriter Members

        public override void Close()
        {
            // Styles collected through SetCellStyle during writing are applied to the stylesheet
            // before the package is closed.
            m_styleHelper.ApplyStyles();

            if (m_worksheetPart != null)
            {
                // StartSubreport finalizes only the previous sheet, so the last sheet is finalized
                // here. Without this step its rows and closing tags would never be written.
                FinalizeWorksheetPart(m_worksheetPart);
            }

            // Closing the SpreadsheetDocument writes its parts into m_output; the stream itself is
            // closed afterwards.
            m_excelDoc.Close();
            m_excelDoc = null;
            m_output.Close();

            // Resetting these fields lets the same writer produce another report; the sheet and
            // relationship counters are not reset.
            m_firstSubreport = true;
            m_virtualWorksheets.Clear();
        }

        public override void MeasureSection(Section section)
        {
            // A null section adds no boundary and leaves m_totalReportY unchanged; WriteSection
            // applies the same test, so both passes stay aligned.
            if (section == null)
            {
                return;    
            }

            // Retraces the Y walk of WriteSection and records a row boundary wherever WriteSection
            // later asks for a row. For example, with m_totalReportY 1000, a top line of thickness
            // 20, a table 300 high and a section height of 400, boundaries fall at 1000, from 1020
            // through the table, and at 1400 after the 80-unit spacer.
            int curY = m_totalReportY;

            if (section.TopLine)
            {
                m_virtualWorksheet.AddRowBoundary(curY);
                curY += section.TopLineThickness;
            }

            Table table = section.Table;
            WriteTable(table, 0, curY, true);
            curY += CalculateTableHeight(table);

            // The spacer is whatever part of the section height is not used by the lines and the
            // table; see CalculateSpaceAfter.
            int spaceAfter = CalculateSpaceAfter(section);
            // Gaps of 1 or less get no boundary. WriteSection uses the same threshold, so the row
            // counts of the two passes match.
            if (spaceAfter > 1)
            {
                m_virtualWorksheet.AddRowBoundary(curY + spaceAfter);
                curY += spaceAfter;
            }

            if (section.BottomLine)
            {
                // The boundary marks the end of the bottom line; curY is not advanced because
                // nothing below uses it.
                m_virtualWorksheet.AddRowBoundary(curY + section.BottomLineThickness);
            }

            // Advances by the declared section height rather than by curY, so the next section
            // starts exactly where WriteSection will place it.
            m_totalReportY += section.Height;
        }

        public override void MeasureSkip(int height)
        {
            // Zero or negative skips are ignored in both passes.
            if (height <= 0)
            {
                return;
            }

            m_virtualWorksheet.AddRowBoundary(m_totalReportY);
            m_totalReportY += height;
        }

        /// <summary>
        /// Starts a fresh grid at Y 0 for this subreport; pageSetup is not used while measuring.
        /// </summary>
        public override void StartMeasureSubreport(PageSetup pageSetup, int subreportIndex)
        {
            m_totalReportY = 0;
            m_virtualWorksheet = new VirtualExcelSheet();
            m_virtualWorksheets.Add(subreportIndex, m_virtualWorksheet);
        }

        public override void WriteSkip(int height)
        {
            if (height <= 0)
            {
                return;
            }

            // GetExcelRow makes sure a cached Row exists for the skip's Y, so the merged row below
            // has a matching row element.
            int rowIdx;
            GetExcelRow(m_totalReportY, out rowIdx);
            int rowIndex = m_virtualWorksheet.GetRowIndex(m_totalReportY);

            // The skipped space becomes a single row merged across all grid columns.
            MergeFullRow(rowIndex);

            m_totalReportY += height;
        }

        public override void StartSubreport(PageSetup pageSetup, int subreportIndex)
        {
            // The first subreport creates the package, workbook, styles part (rId1), shared-string
            // part (rId2), sheet list and chart renderer. Later subreports instead finalize the
            // sheet of the previous subreport.
            if (m_firstSubreport)
            {
                m_output = OpenOutput();
                m_excelDoc = SpreadsheetDocument.Create(m_output, SpreadsheetDocumentType.Workbook);
                m_workbookPart = m_excelDoc.AddWorkbookPart();
                WorkbookStylesPart workbookStylesPart = m_workbookPart.AddNewPart<WorkbookStylesPart>(CreateNewRelationshipID());
                GenerateWorkbookStylesPartContent(workbookStylesPart);

                SharedStringTablePart sharedStringTablePart = m_workbookPart.AddNewPart<SharedStringTablePart>(CreateNewRelationshipID());
                GenerateSharedStringTablePart1Content(sharedStringTablePart);

                m_sheets = GenerateWorkbookPartContent(m_workbookPart);

                // Initialize chart renderer.
                chartRenderer = new ChartRenderer();
                chartRenderer.Format = Data.ChartImageFormat;
                chartRenderer.Dpi = Data.ChartImageDpi;
                m_firstSubreport = false;
            }
            else
            {
                FinalizeWorksheetPart(m_worksheetPart);
            }

            // Throws if this subreport index was not measured first. CalculateBoundaries is called
            // before any row or column lookup for this sheet.
            m_virtualWorksheet = m_virtualWorksheets[subreportIndex];
            m_virtualWorksheet.CalculateBoundaries();

            m_pageSetup = pageSetup;
            // The sheet name uses m_curSheetID before InitNewSheet increments it, so the first
            // sheet is "Sheet1" with SheetId 1.
            m_worksheetPart = InitNewSheet("Sheet" + m_curSheetID);
            // From here until the sheet is finalized, every row is written inside the open
            // sheetData element.
            WriteWorksheetUptoSheetData();
        }

        public override void StartNewPage()
        {
            // m_pageBreaksCount is not reset here, so every later call on this sheet also returns
            // at this point.
            if (m_pageBreaksCount >= 1022U)
            {
                // exceeded max page breaks, ignore the remaining page breaks
                m_rowBreaks = null;
                return;
            }

            // The break goes on the grid row at the current Y. Its zero-based index places the
            // break above that row: index 5 (Excel row 6) starts a new page at row 6. Indexes 0
            // and 1 add no break.
            int rowIndex = m_virtualWorksheet.GetRowIndex(m_totalReportY);
            
            if (rowIndex > 1)
            {
                if (m_rowBreaks == null)
                {
                    m_rowBreaks = new RowBreaks();
                }

                // Max 16383 is the last zero-based column index of a sheet, so the break spans the
                // full width.
                Break curBreak = new Break()
                {
                    Id = (UInt32)rowIndex,
                    Max = 16383U,
                    ManualPageBreak = true
                };
                m_rowBreaks.Append(curBreak);
                ++m_pageBreaksCount;
            }
        }

        public override void WriteSection(Section section)
        {
            if (section == null)
            {
                return;
            }

            // Flushes the rows of the previous section before anything of this section is cached,
            // which keeps rows in the stream in increasing order.
            WriteCachedRowsOfLastSection();
            // Images attached to the section itself are placed relative to the section top, before
            // the table is written.
            WriteFloatingImages(section);

            // Follows the same Y steps as MeasureSection, so each GetExcelRow call hits a boundary
            // recorded during measurement.
            int curY = m_totalReportY;

            if (section.TopLine)
            {
                WriteLine(curY, section.TopLineColor);
                curY += section.TopLineThickness;
            }

            Table table = section.Table;
            WriteTable(table, 0, curY, false);
            curY += CalculateTableHeight(table);

            int spaceAfter = CalculateSpaceAfter(section);
            if (spaceAfter > 1)
            {
                // Write table spacer after table
                int rowIdx;
                // Creating the row gives the spacer its own empty row with the grid height; the
                // cell content stays empty.
                GetExcelRow(curY, out rowIdx);
                curY += spaceAfter;
            }

            if (section.BottomLine)
            {
                WriteLine(curY, section.BottomLineColor);
                curY += section.BottomLineThickness;
            }

            // Pending border-only cells are inserted while this section's rows are still cached,
            // because rows already flushed can no longer change.
            WriteBorders();
            m_totalReportY += section.Height;
        }

        #endregion

        /// <summary>
        /// Initializes new worksheet.
        /// </summary>
        /// <param name="sheetName">Name of the new sheet.</param>
        /// <returns>New worksheet part.</returns>
        private WorksheetPart InitNewSheet(string sheetName)
        {
            // Create 1 new worksheet for each page.
            string rId = CreateNewRelationshipID();
            // The same id names the worksheet part and goes into the Sheet entry, which is how the
            // workbook's sheet list points to the part.
            WorksheetPart newWorksheetPart = m_workbookPart.AddNewPart<WorksheetPart>(rId);

            Sheet curSheet = new Sheet()
            {
                Name = sheetName,
                SheetId = m_curSheetID++,
                Id = rId
            };

            m_sheets.Append(curSheet);

            // Merge cells, hyperlinks, row breaks, drawings and the Y offset belong to one sheet,
            // so they start empty for each new sheet.
            m_mergeCells = new MergeCells();

            // reset relevant data for the new sheet
            m_hyperlinks = null;
            m_rowBreaks = null;
            m_drawingsPart = null;
            m_totalReportY = 0;
            m_pageBreaksCount = 0;

            return newWorksheetPart;
        }

        /// <summary>
        /// Writes a line at the current report Y position into current worksheet.
        /// </summary>
        /// <param name="y">Y position of the line.</param>
        /// <param name="color">Color of the line.</param>
        private void WriteLine(int y, Color color)
        {
            // Create a separate row.
            int tmp;
            // A line occupies its own grid row, whose height is the line thickness.
            Row curRow = GetExcelRow(y, out tmp);

            // Merge all the columns.
            int rowIdx = m_virtualWorksheet.GetRowIndex(y);
            // The whole row is merged, and only its first cell carries the colour style.
            string rowRange = m_virtualWorksheet.GetRowRange(rowIdx);
            MergeCell mergeCell = new MergeCell()
            {
                Reference = rowRange
            };
            m_mergeCells.Append(mergeCell);

            // Create a new cell of type StringValue.
            string firstCellRef = rowRange.Split(new char[] { ':' })[0];
            Cell curExcelCell = new Cell()
            {
                CellReference = firstCellRef
            };

            // Set cell style.
            m_styleHelper.SetCellStyle(curExcelCell, color);

            // Append the cell to current row.
            curRow.Append(curExcelCell);
        }

        /// <summary>
        /// Write floating images in the specified section.
        /// </summary>
        /// <param name="section">Current section.</param>
        private void WriteFloatingImages(Section section)
        {
            // Each image is positioned at its Left and at its Top offset from the section start,
            // with no table cell as anchor.
            var imageObjects = section.Objects.OfType<ImageObject>();
            foreach (ImageObject imageObject in imageObjects)
            {
                WriteImageObject(imageObject, imageObject.Left, m_totalReportY + imageObject.Top, null, true);
            }
        }

        /// <summary>
        /// Merges all columns in a given row.
        /// </summary>
        private void MergeFullRow(int rowIdx)
        {
            // Merge all the columns.
            string rowRange = m_virtualWorksheet.GetRowRange(rowIdx);
            // Adds one merge spanning every grid column of the given zero-based row; the row's
            // cells are not touched.
            MergeCell mergeCell = new MergeCell()
            {
                Reference = rowRange
            };
            m_mergeCells.Append(mergeCell);
        }

        private int CalculateTableHeight(Table table)
        {
            // A missing table contributes no height.
            if (table == null)
            {
                return 0;
            }

            // Height is the top margin plus every row height; Top 50 with rows 200 and 100 gives
            // 350.
            int heigh = table.Top;

            foreach (TableRow row in table.Rows)
            {
                heigh += row.Height;
            }

            return heigh;
        }

        private int CalculateSpaceAfter(Section section)
        {
            int space = section.Height;

            if (section.TopLine)
            {
                space -= section.TopLineThickness;
            }

            if (section.Table != null)
            {
                space -= section.Table.Top;

                foreach (TableRow tRow in section.Table.Rows)
                {
                    space -= tRow.Height;
                }
            }

            if (section.BottomLine)
            {
                space -= section.BottomLineThickness;
            }

            return space;
        }

        /// <summary>
        /// Write cell representing table content.
        /// </summary>
        private void WriteTable(Table table, int tableX, int tableY, bool measurement)
        {
            // Shared by both passes: with measurement true it only records boundaries, otherwise
            // it writes merges, borders and cells at positions the grid already knows.
            if (table != null)
            {
                if (measurement)
                {
                    // Column boundaries come from the table's own columns at tableX; the row
                    // boundary marks the table top.
                    m_virtualWorksheet.AddTableColumnsBoundaries(table, tableX);
                    m_virtualWorksheet.AddRowBoundary(tableY);
                }

                int curY = tableY;

                // Table's top margin.
                if (table.Top > 0)
                {
                    // The top margin becomes a full-width merged row during writing; measurement
                    // instead adds a boundary at the end of the margin.
                    if (!measurement)
                    {
                        int tmp;
                        GetExcelRow(curY, out tmp);
                        MergeFullRow(m_virtualWorksheet.GetRowIndex(curY));
                    }

                    curY += table.Top;

                    if (measurement)
                    {
                        m_virtualWorksheet.AddRowBoundary(curY);
                    }

                }

                int columnCount = table.ColumnCount;
                int rowCount = table.RowCount;
                for (int j = 0; j < rowCount; ++j)
                {
                    if (measurement)
                    {
                        m_virtualWorksheet.AddRowBoundary(curY);
                    }

                    // Every row starts at the table origin plus its left indent, and columns are
                    // added from there.
                    int curX = tableX + table.Left;

                    for (int i = 0; i < columnCount; ++i)
                    {
                        TableCell tableCell = table[i, j];

                        // A MergedFrom cell is covered by another cell's span, so only its column
                        // width is added.
                        if (table.GetMergeState(i, j) == MergeState.MergedFrom)
                        {
                            curX+=table.Columns[i].Width;
                        }
                        else
                        {
                            if (!measurement)
                            {
                                // store borders for cell processing
                                bool merged;
                                string cellRange;
                                // Only merged ranges with a border are split into per-edge
                                // entries. They are stored before WriteCell runs so that WriteCell
                                // can fold the entry for its own top-left cell into the cell
                                // style.
                                string rangeReference = m_virtualWorksheet.GetExcelCellRange(curX, curY, tableCell.Size, out cellRange, out merged);

                                if (merged && HasBorder(tableCell))
                                {
                                    StoreBorders(tableCell, rangeReference);
                                }
                            }


                            // Support sub-table.
                            if (tableCell.Content is SubtableObject)
                            {
                                // A subtable starts at this cell's position and walks both passes
                                // through its own rows and columns.
                                Table subtable = (tableCell.Content as SubtableObject).Subtable;
                                WriteTable(subtable, curX, curY, measurement);
                            }
                            else
                            {
                                if (measurement)
                                {
                                    // The cell size adds the boundaries needed later to build its
                                    // merge range.
                                    m_virtualWorksheet.AddCellBoundaries(curX, curY, tableCell.Size);
                                }
                                else
                                {
                                    // Write cell's border & text.
                                    WriteCell(tableCell, curX, curY);
                                }
                            }

                            curX += table.Columns[i].Width;
                        }
                    }

                    // The table row height moves curY to the next table row.
                    curY += table.Rows[j].Height;
                }
            }

        }

        /// <summary>
        /// Write cell.
        /// </summary>
        private void WriteCell(TableCell tableCell, int colX, int rowY)
        {
            // Merge range.
            bool merged;
            string cellRange;
            // Returns the range for the merge and, through cellRange, the top-left reference that
            // holds the value. merged tells whether the cell spans more than one grid cell.
            string rangeReference = m_virtualWorksheet.GetExcelCellRange(colX, rowY, tableCell.Size, out cellRange, out merged);
            MergeCell mergeCell = null;
            if (merged)
            {
                mergeCell = new MergeCell()
                {
                    Reference = rangeReference
                };

                m_mergeCells.Append(mergeCell);
            }

            // Get row to append the cell.
            int rowIdx;
            Row curRow = GetExcelRow(rowY, out rowIdx);

            // Create cell of type StringValue.
            Cell curExcelCell = new Cell()
            {
                CellReference = cellRange
            };

            // The cell is appended before its content is decided, so even an empty cell has an
            // element with its reference.
            curRow.Append(curExcelCell);

            // Set cell's border.
            Thick tmp;
            // An entry may exist for this reference from this cell or from a neighbouring merged
            // cell. It is folded into tableCell.Border and removed so that WriteBorders does not
            // add a second cell with the same reference.
            if (m_cell2Border.TryGetValue(cellRange, out tmp))
            {
                tableCell.Border = Thick.Union(tableCell.Border, tmp);
                m_cell2Border.Remove(cellRange);
            }

            Content tableCellContent = tableCell.Content;

            // Fast path: exactly one inline and no hyperlink. A TextRun becomes an inline string
            // value and a NumericRun a number. Any other single inline leaves the cell with
            // neither style nor value.
            if (tableCellContent is TextObject)
            {
                // try fast-track; write content of a single text run
                InlineFlatIterator textIterator = new InlineFlatIterator(((TextObject)tableCellContent).Inlines);
                var inlineEnumerator = textIterator.GetEnumerator();
                if (inlineEnumerator.MoveNext() && textIterator.HypelinkUrls.Count == 0)
                {
                    TextInline firstRun = inlineEnumerator.Current;
                    if (inlineEnumerator.MoveNext() == false)
                    {
                        if (firstRun is TextRun)
                        {
                            m_styleHelper.SetCellStyle(curExcelCell, tableCell, null);
                            CellValue curCellValue = new CellValue(((TextRun)firstRun).Text);
                            curExcelCell.DataType = CellValues.String;
                            curExcelCell.Append(curCellValue);
                            return;
                        }
                        else if (firstRun is NumericRun)
                        {
                            NumericRun numericRun = (NumericRun)firstRun;
                            m_styleHelper.SetCellStyle(curExcelCell, tableCell, numericRun.Format);
                            // The invariant culture always writes a '.' decimal separator, e.g.
                            // 1234.5 as "1234.5"; the numeric format travels in the style instead.
                            CellValue curCellValue = new CellValue(Convert.ToString(numericRun.Value, CultureInfo.InvariantCulture));
                            curExcelCell.DataType = CellValues.Number;
                            curExcelCell.Append(curCellValue);
                            return;
                        }

                        return;
                    }
                }
            }

            // use generic code path for other types of content or multiple runs
            m_styleHelper.SetCellStyle(curExcelCell, tableCell, null);

            WriteCellContent(tableCellContent, curExcelCell, tableCell, colX, rowY);
        }

        /// <summary>
        /// Write cell's border.
        /// </summary>
        private void WriteBorders()
        {
            // Each reference still pending was not consumed by WriteCell, so it becomes an empty
            // cell carrying only the border style.
            foreach (string cellReference in m_cell2Border.Keys)
            {
                Cell borderCell = new Cell()
                {
                    CellReference = cellReference
                };

                Thick thick = m_cell2Border[cellReference];
                m_styleHelper.SetCellStyle(borderCell, thick);

                // The cell reference is turned back into a Y position to find, or create, the
                // cached row that owns it.
                int cur = m_virtualWorksheet.GetExcelCellRowBoundary(cellReference);
                Row curRow = GetExcelRow(cur, out cur);

                // Row already exist.
                bool inserted = false;
                foreach (OpenXmlElement ele in curRow)
                {
                    // Cells must stay in ascending reference order within a row, so the new cell
                    // goes before the first greater reference: B3 is inserted before C3 in a row
                    // holding A3 and C3.
                    if (ele is Cell && VirtualExcelSheet.CompareCellReferences(GetExcelCellReference(ele as Cell), cellReference) > 0)
                    {
                        curRow.InsertBefore(borderCell, ele);
                        inserted = true;
                        break;
                    }
                }

                if (!inserted)
                {
                    curRow.Append(borderCell);
                }
            }

            m_cell2Border.Clear();
        }

        /// <summary>
        /// True when any side is thicker than 0; negative values count as no border.
        /// </summary>
        private bool HasBorder(TableCell tableCell)
        {
            if (tableCell.Border.Left <= 0 && tableCell.Border.Right <= 0 && tableCell.Border.Top <= 0 && tableCell.Border.Bottom <= 0)
            {
                return false;
            }

            return true;
        }

        private void StoreBorders(TableCell tableCell, string rangeReference)
        {
            // A single-cell reference has no ':' and stores nothing.
            string[] refrences = rangeReference.Split(new char[] { ':' });
            if (refrences.Length <= 1)
            {
                return;
            }

            string c1;
            int r1;
            // Splits the corners into column letters and row numbers, e.g. "B3:D5" into B,3 and
            // D,5.
            VirtualExcelSheet.ParceCellReference(refrences[0], out c1, out r1);
            string c2;
            int r2;
            VirtualExcelSheet.ParceCellReference(refrences[1], out c2, out r2);

            // Left.
            if (tableCell.Border.Left > 0)
            {
                // Each edge entry carries only its own side. Union merges it with an entry already
                // stored, so a corner cell ends up with two sides.
                Thick newBorder = new Thick()
                {
                    Left = tableCell.Border.Left, Bottom = 0, Right = 0, Top = 0
                };

                // Left edge: column c1 for rows r1 through r2; for "B3:D5" that is B3, B4 and B5.
                for (int i = r1; i <= r2; ++i)
                {
                    string cellReference = string.Format("{0}{1}", c1, i);
                    Thick thick;
                    if (m_cell2Border.TryGetValue(cellReference, out thick))
                    {
                        m_cell2Border[cellReference] = Thick.Union(newBorder, thick);
                    }
                    else
                    {
                        m_cell2Border[cellReference] = newBorder;
                    }
                }
            }

            // Right.
            if (tableCell.Border.Right > 0)
            {
                Thick newBorder = new Thick()
                {
                    Left = 0, Bottom = 0, Right = tableCell.Border.Right, Top = 0
                };

                for (int i = r1; i <= r2; ++i)
                {
                    string cellReference = string.Format("{0}{1}", c2, i);
                    Thick thick;
                    if (m_cell2Border.TryGetValue(cellReference, out thick))
                    {
                        m_cell2Border[cellReference] = Thick.Union(newBorder, thick);
                    }
                    else
                    {
                        m_cell2Border[cellReference] = newBorder;
                    }
                }
            }

            // Top.
            if (tableCell.Border.Top > 0)
            {
                Thick newBorder = new Thick()
                {
                    Left = 0, Bottom = 0, Right = 0, Top = tableCell.Border.Top
                };

                // endCol is the column after c2, so the loop includes c2; for "B3:D5" the top edge
                // covers B3, C3 and D3.
                for (string endCol = VirtualExcelSheet.GetNextExcelColumnID(c2), col = c1; col != endCol; col = VirtualExcelSheet.GetNextExcelColumnID(col))
                {
                    string cellReference = string.Format("{0}{1}", col, r1);

                    Thick thick;
                    if (m_cell2Border.TryGetValue(cellReference, out thick))
                    {
                        m_cell2Border[cellReference] = Thick.Union(newBorder, thick);
                    }
                    else
                    {
                        m_cell2Border[cellReference] = newBorder;
                    }
                }
            }

            // Bottom.
            if (tableCell.Border.Bottom > 0)
            {
                Thick newBorder = new Thick()
                {
                    Left = 0, Bottom = tableCell.Border.Bottom, Right = 0, Top = 0
                };

                // Bottom edge: the same columns on the last row r2.
                for (string endCol = VirtualExcelSheet.GetNextExcelColumnID(c2), col = c1; col != endCol; col = VirtualExcelSheet.GetNextExcelColumnID(col))
                {
                    string cellReference = string.Format("{0}{1}", col, r2);
                    Thick thick;
                    if (m_cell2Border.TryGetValue(cellReference, out thick))
                    {
                        m_cell2Border[cellReference] = Thick.Union(newBorder, thick);
                    }
                    else
                    {
                        m_cell2Border[cellReference] = newBorder;
                    }
                }
            }
        }

        private void WriteCellContent(Content content, Cell excelCell, TableCell tableCell, int colX, int rowY)
        {
            // Text becomes a shared string in the cell; images and charts are placed as drawings
            // at the cell position. Any other content type writes nothing.
            if (content is TextObject)
            {
                WriteTextObject(excelCell, (TextObject)content);
                return;
            }

            if (content is ImageObject)
            {
                WriteImageObject((ImageObject)content, colX, rowY, tableCell, true);
                return;
            }

            // Render chart as an image.
            if (content is ChartObject)
            {
                // The chart is rendered to an image with the configured format and dpi, then
                // placed like an image.
                ImageObject imageObject = chartRenderer.RenderChart((ChartObject)content);
                WriteImageObject(imageObject, colX, rowY, tableCell, false);
            }

        }

        /// <summary>
        /// Adds source image to the document and returns its relationship id.
        /// </summary>
        /// <param name="source">FileSource object.</param>
        /// <returns>Relationship ID.</returns>
        private string AddImageSource(FileSource source)
        {
            // Image source part.
            string rId = string.Format(RelationshipIdFormat, ++m_imageSourceId);
            // Uses its own counter, scoped to the drawings part, so m_drawingsPart must exist
            // before the first call. Every image part is declared as image/png.
            ImagePart curImageSourcePart = m_drawingsPart.AddNewPart<ImagePart>("image/png", rId);

            // Feed data into image source part.
            using (Stream fileStream = source.Directory.OpenRead(source.FileName))
            {
                // The file's bytes are copied into the part, and the file stream is disposed when
                // the copy ends.
                curImageSourcePart.FeedData(fileStream);
            }

            return rId;
        }

        /// <summary>
        /// Create new drawings part.
        /// </summary>
        private void CreateDrawingsPart()
        {
            // Add a new drawings part to the worksheet.
            XDR.WorksheetDrawing worksheetDrawing = new XDR.WorksheetDrawing();
            // Declares the xdr and a prefixes used by the anchors and pictures added later.
            worksheetDrawing.AddNamespaceDeclaration("xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
            worksheetDrawing.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");

            // The part gets an id from the workbook-wide counter; the sheet refers to it through
            // the Drawing element written at finalization.
            m_drawingsPart = m_worksheetPart.AddNewPart<DrawingsPart>(CreateNewRelationshipID());

            m_drawingsPart.WorksheetDrawing = worksheetDrawing;
        }

        /// <summary>
        /// Workbook-level collection of sheets, versions, and external references.
        /// </summary>
        private Sheets GenerateWorkbookPartContent(WorkbookPart workbookPart)
        {
            // Builds the workbook element with fixed version, view and calculation settings,
            // appended in schema order. The returned Sheets lets InitNewSheet add one entry per
            // subreport.
            Workbook curWorkbook = new Workbook();
            curWorkbook.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");

            FileVersion curFileVersion = new FileVersion()
            {
                ApplicationName = "xl",
                LastEdited = "4",
                LowestEdited = "4",
                BuildVersion = "4506"
            };

            WorkbookProperties workbookProperties = new WorkbookProperties()
            {
                DefaultThemeVersion = 124226U
            };

            BookViews bookViews = new BookViews();
            WorkbookView workbookView = new WorkbookView()
            {
                XWindow = 0,
                YWindow = 90,
                WindowWidth = 28755U,
                WindowHeight = 12585U
            };
            bookViews.Append(workbookView);

            Sheets curSheets = new Sheets();
            CalculationProperties calculationProperties = new CalculationProperties() { CalculationId = 125725U };

            curWorkbook.Append(curFileVersion);
            curWorkbook.Append(workbookProperties);
            curWorkbook.Append(bookViews);
            curWorkbook.Append(curSheets);
            curWorkbook.Append(calculationProperties);
            workbookPart.Workbook = curWorkbook;
            return curSheets;
        }

        /// <summary>
        /// Write worksheet opening tag and all elements down to sheet data.
        /// </summary>
        private void WriteWorksheetUptoSheetData()
        {
            // The worksheet is streamed rather than built as a DOM; elements must therefore be
            // written in schema order and cannot be revisited.
            m_saxWriterOfCurSheet = OpenXmlWriter.Create(m_worksheetPart);

            Worksheet worksheet = new Worksheet();
            OpenXmlAttribute openXmlAttribute = new OpenXmlAttribute("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            m_saxWriterOfCurSheet.WriteStartElement(worksheet, new OpenXmlAttribute[] { openXmlAttribute });

            SheetViews sheetViews = new SheetViews();
            SheetView sheetView = new SheetView() { TabSelected = true, WorkbookViewId = 0U };
            sheetViews.Append(sheetView);

            // 15 points is the default height; each written row overrides it with its grid height.
            SheetFormatProperties sheetFormatProperties = new SheetFormatProperties() { DefaultRowHeight = 15D };

            Columns cols = m_virtualWorksheet.CreateExcelColumns();

            // write content
            WriteElement(sheetViews);
            WriteElement(sheetFormatProperties);
            WriteElement(cols);

            // sheetData is left open so that rows can be streamed into it section by section.
            m_saxWriterOfCurSheet.WriteStartElement(new SheetData());
        }

        /// <summary>
        /// Write Cached rows to report (cached because they are written in a second pass in order to set their 
        /// borders correctly).
        /// </summary>
        private void WriteCachedRowsOfLastSection()
        {
            // Rows come out in ascending index order, as sheetData requires, whatever order they
            // were created in.
            foreach (Row sortedRow in CashedRowsOfLastSectionInSortedOrder)
            {
                m_saxWriterOfCurSheet.WriteElement(sortedRow);
            }

            m_rowIndexToRowForCurrentSection.Clear();
        }

        private IEnumerable<Row> CashedRowsOfLastSectionInSortedOrder
        {
            get
            {
                // The keys are copied to an array and sorted, so the yields follow row order
                // rather than dictionary order.
                int[] sortedRowIdx = m_rowIndexToRowForCurrentSection.Keys.ToArray();
                Array.Sort(sortedRowIdx);

                foreach (int idx in sortedRowIdx)
                {
                    yield return m_rowIndexToRowForCurrentSection[idx];
                }
            }
        }

        private void WriteWorksheetContentAfterSheetData()
        {
            // The rows of the last section are still cached and must go in before sheetData is
            // closed.
            WriteCachedRowsOfLastSection();

            m_saxWriterOfCurSheet.WriteEndElement();

            Thick margins = m_pageSetup.Margin;

            // Integer arithmetic truncates to hundredths of an inch before the division by 100.0,
            // so a margin of 1.257 inches becomes 1.25.
            PageMargins pageMargins = new PageMargins()
            {
                Left = (margins.Left * 100 / Twips.PerInch) / 100.0,
                Right = (margins.Right * 100 / Twips.PerInch) / 100.0,
                Top = (margins.Top * 100 / Twips.PerInch) / 100.0,
                Bottom = (margins.Bottom * 100 / Twips.PerInch) / 100.0,
                Header = 0.0,
                Footer = 0.0
            };

            DocumentFormat.OpenXml.Spreadsheet.PageSetup pageSetup = new DocumentFormat.OpenXml.Spreadsheet.PageSetup()
            {
                FitToHeight = 0U,
                Orientation = OrientationValues.Portrait, 
                HorizontalDpi = 300U
            };

            // Merged & Hyperlinks
            if (m_mergeCells.ChildElements.Any())
            {
                // An empty mergeCells element is not written; mergeCells, hyperlinks, margins,
                // setup, breaks and drawing follow the worksheet schema order.
                WriteElement(m_mergeCells);
            }

            if (m_hyperlinks != null)
            {
                WriteElement(m_hyperlinks);
            }

            WriteElement(pageMargins);
            WriteElement(pageSetup);

            // Page breaks
            if (m_rowBreaks != null)
            {
                // The count is set just before writing, so it reflects every break added to this
                // sheet.
                m_rowBreaks.ManualBreakCount = m_pageBreaksCount;
                WriteElement(m_rowBreaks);
            }

            // Drawings
            if (m_drawingsPart != null)
            {
                // Links the sheet to its drawings part by the relationship id registered with the
                // worksheet part.
                WriteElement(new Drawing() { Id = m_worksheetPart.GetIdOfPart(m_drawingsPart) });
            }

            // Closes the worksheet element opened in WriteWorksheetUptoSheetData.
            m_saxWriterOfCurSheet.WriteEndElement();

        }

        private void WriteCompositeElement<TCompositeElement, TChildElement>(TCompositeElement compElem, IEnumerable<TChildElement> children)
            where TCompositeElement : OpenXmlCompositeElement
            where TChildElement : OpenXmlElement
        {
            // Does nothing when no sheet writer exists; null arguments throw only after this
            // check.
            if(m_saxWriterOfCurSheet == null)
            {
                return;
            }

            if (compElem == null)
            {
                throw new ArgumentException("Unitialized argument 'compElem' was passed", "compElem");
            }

            if (children == null)
            {
                throw new ArgumentException("Unitialized argument 'children' was passed", "children");
            }
            
            // Writes the start tag, each child through WriteElement, and then the end tag.
            m_saxWriterOfCurSheet.WriteStartElement(compElem);

            foreach (TChildElement childElem in children)
            {
                OpenXmlElement ele = childElem as OpenXmlElement;
                WriteElement(ele);
            }
            
            m_saxWriterOfCurSheet.WriteEndElement();
        }

        /// <summary>
        /// Finalize worksheet part.
        /// </summary>
        /// <param name="worksheetPart">Worksheet part to finalize.</param>
        private void FinalizeWorksheetPart(WorksheetPart worksheetPart)
        {
            // Relies on the current sheet fields rather than on the parameter; the writer is
            // closed after the tail content so that the part holds complete XML.
            WriteWorksheetContentAfterSheetData();

            if (m_saxWriterOfCurSheet != null)
            {
                m_saxWriterOfCurSheet.Close();
            }
        }

        private void GenerateWorkbookStylesPartContent(WorkbookStylesPart workbookStylesPart1)
        {
            // The stylesheet attached to the part is filled by the helper as cells request styles
            // and completed in ApplyStyles at Close.
            Stylesheet stylesheetFromLayout = new Stylesheet();
            m_styleHelper = new ExcelStyleSheetHelper(stylesheetFromLayout);
            workbookStylesPart1.Stylesheet = stylesheetFromLayout;
        }

        private void GenerateSharedStringTablePart1Content(SharedStringTablePart sharedStringTablePart1)
        {
            // The counter is the index of the next shared-string item, used as the cell value in
            // WriteTextObject.
            m_sharedStringTable = new SharedStringTable();
            m_sharedStringTableItemsCount = 0;

            sharedStringTablePart1.SharedStringTable = m_sharedStringTable;
        }

        /// <summary>
        /// Creates new relationship ID for a part with given content type.
        /// </summary>
        private string CreateNewRelationshipID()
        {
            // Post-increment yields "rId1", "rId2" and so on in call order.
            return string.Format(RelationshipIdFormat, m_curRelationshipID++);
        }

        /// <summary>
        /// Create new empty row.
        /// </summary>
        private Row CreateNewRow(int rowIdx)
        {
            // Grid heights are divided by 20 to get points, e.g. 300 becomes 15 points. RowIndex
            // is one-based while rowIdx is zero-based, and CustomHeight keeps the explicit height.
            double rowHeight = m_virtualWorksheet.GetRowHeight(rowIdx)/20.0;

            Row curRow = new Row()
            {
                RowIndex = (uint)(rowIdx + 1),
                Height = rowHeight,
                CustomHeight = true
            };

            return curRow;
        }

        private Row GetExcelRow(int m_curSectionY, out int rowIdx)
        {
            // The parameter is a Y position; each grid row gets exactly one Row object in the
            // section cache, created on first request.
            rowIdx = m_virtualWorksheet.GetRowIndex(m_curSectionY);
            Row curRow=null;

            if (m_rowIndexToRowForCurrentSection.TryGetValue(rowIdx, out curRow) == false)
            {
                curRow = CreateNewRow(rowIdx);
                m_rowIndexToRowForCurrentSection.Add(rowIdx, curRow);
            }
            return curRow;
        }

        private void WriteTextObject(Cell excelCell, TextObject textObject)
        {
            InlineFlatIterator textIterator = new InlineFlatIterator(textObject.Inlines);
            var inlineEnumerator = textIterator.GetEnumerator();

            // nothing to write
            if (inlineEnumerator.MoveNext() == false)
            {
                return;
            }

            SharedStringItem sharedStringItem = new SharedStringItem();

            RunProperties runProperties = CreateRunProperties(textObject);

            if (textIterator.HypelinkUrls.Count>0)
            {
                // Only the first queued URL is used, and only when it is not blank; an invalid URL
                // makes the Uri constructor throw.
                string url = textIterator.HypelinkUrls.Peek();
                if(string.IsNullOrWhiteSpace(url) == false)
                {
                    // create hyperlink
                    var destUri = new Uri(FixURL(url));
                    string hyperlinkRef = CreateNewRelationshipID();
                    // The relationship is marked external, and the Hyperlink element refers to it
                    // by id and to the cell by reference.
                    m_worksheetPart.AddHyperlinkRelationship(destUri, true, hyperlinkRef);

                    if(m_hyperlinks == null)
                    {
                        m_hyperlinks = new Hyperlinks();
                    }

                    string cellReference = GetExcelCellReference(excelCell);
                    Hyperlink hyperLink = new Hyperlink()
                    {
                        Reference = cellReference,
                        Id = hyperlinkRef
                    };
                    m_hyperlinks.Append(hyperLink);
                }
            }

            do
            {
                TextInline run = inlineEnumerator.Current;
                string txtContent;

                if (run is Br)
                {
                    // A line break becomes a newline inside the rich string.
                    txtContent = "\n";
                }
                else if (run is TextRun)
                {
                    txtContent = ((TextRun)run).Text;
                }
                else if (run is NumericRun)
                {
                    txtContent = DynamicContentResolver.FormatNumber((NumericRun)run, null);
                }
                else
                {
                    // Inside a do-while, continue jumps to the MoveNext test, so unknown inline
                    // types are skipped without ending the loop.
                    continue;
                }

                bool isBold = run.IsBold;
                bool isItalic = run.IsItalic;
                bool isUnderlined = run.IsUnderlined;

                // A deep copy of the base run properties is made for every run, so bold, italic or
                // underline added here does not leak into the next run.
                RunProperties curRunProperties = (RunProperties)runProperties.CloneNode(true);

                if (isBold)
                {
                    curRunProperties.Append(new Bold());
                }

                if (isItalic)
                {
                    curRunProperties.Append(new Italic());
                }

                if (isUnderlined)
                {
                    curRunProperties.Append(new Underline());
                }

                // Preserve keeps leading and trailing spaces of each run.
                Text curText = new Text(txtContent)
                    {
                        Space = SpaceProcessingModeValues.Preserve
                    };

                sharedStringItem.Append(new Run(curRunProperties, curText));

            } while (inlineEnumerator.MoveNext());

            // Each rich-text cell appends a new item; identical strings are not shared.
            m_sharedStringTable.Append(sharedStringItem);

            excelCell.DataType = CellValues.SharedString;
            CellValue curCellValue = new CellValue()
            {
                Text = (m_sharedStringTableItemsCount++).ToString()
            };

            excelCell.Append(curCellValue);
        }

        private string GetExcelCellReference(Cell cell)
        {
            // Reads the cell's r attribute, the reference set when the cell was created.
            return cell.GetAttribute("r", "").Value;
        }

        private static long TwipsToEMUs(int twips)
        {
            // An EMU is 1/914400 inch and a twip 1/1440 inch, so one twip is 635 EMUs. The long
            // arithmetic keeps large values from overflowing int: 10,000 twips give 6,350,000
            // EMUs.
            return ((long)twips) * 635;
        }

        /// <summary>
        /// Gets the stream of binary data from the base64 string.
        /// </summary>
        /// <param name="base64String">Base64 string.</param>
        /// <returns>Stream of binary data.</returns>
        private Stream GetBinaryDataStream(string base64String)
        {
            // Convert.FromBase64String throws FormatException on invalid input; the whole decoded
            // array backs the returned stream.
            return new MemoryStream(Convert.FromBase64String(base64String));
        }
    }

}
