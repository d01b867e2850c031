/*
 * Turns a laid-out report into an xlsx workbook with the Open XML SDK DOM, in two passes for each
 * subreport. The measuring pass (StartMeasureSubreport, MeasureSection, MeasureSkip) walks
 * sections and tables and records row and column boundaries in a VirtualExcelSheet, which is
 * stored under the subreport index. The writing pass (StartSubreport, WriteSection, WriteSkip,
 * StartNewPage) repeats the same vertical walk and maps report coordinates to Excel rows, cells
 * and merged ranges through that sheet. Rows are created lazily and edge borders of merged cells
 * are collected until the section ends. Each worksheet element is assembled only when the next
 * subreport starts or Close runs, so every subreport index must be measured before it is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml;
using dalraRa.ReportingCoreBase;
using System.IO;
using System.Drawing;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using Color = System.Drawing.Color;
using Table = dalraRa.ReportingCoreBase.Table;
using PageSetup = dalraRa.ReportingCoreBase.PageSetup;

namespace dalraRa.ReportingCore
{
    partial class WriterToExcel2007UsingDOM : LayoutWriter
    {
        /// <summary>
        /// Created on the first StartSubreport with the format and DPI taken from Data;
        /// WriteCellContent uses it to turn chart cells into bitmaps, so it is unset until writing
        /// starts.
        /// </summary>
        private ChartRenderer chartRenderer;
        
        public WriterToExcel2007UsingDOM()
        {
            // InitNewSheet replaces this cache for every sheet, because image parts belong to that
            // sheet's drawings part.
            m_imageSourceCache = new Cache<FileSource, string>(AddImageSource);
            m_firstSubreport = true;
        }

        #region Override methods

        /// <summary>
        /// The styles are applied before the package closes. The last sheet is finalized here
        /// because StartSubreport only finalizes the sheet before the current one.
        /// </summary>
        public override void Close()
        {
            m_styleHelper.ApplyStyles();
            if (m_worksheetPart != null)
            {
                FinalizeWorksheetPart(m_worksheetPart);
            }
            m_excelDoc.Close();
            m_excelDoc = null;
            m_output.Close();
            // Resetting the flag makes the next StartSubreport create a new package. Clearing the
            // measured sheets means a new report must be measured again.
            m_firstSubreport = true;

            m_virtualWorksheets.Clear();
        }

        /// <summary>
        /// Walks a section exactly as WriteSection does (top line, table, space after, bottom line)
        /// but only records row boundaries. For example, a section of height 300 with a 15-unit top
        /// line and a table of 200 leaves 85 as space after, so boundaries fall at Y, Y+15, the
        /// table rows, and Y+300.
        /// </summary>
        public override void MeasureSection(Section section)
        {
            if (section == null) return;

            int curY = m_totalReportY;

            if (section.TopLine)
            {
                m_virtualWorksheet.AddRowBoundary(curY);
                curY += section.TopLineThickness;
            }

            Table table = section.Table;
            WriteTable(table, 0, curY, true);
            curY += CalculateTableHeight(table);

            int spaceAft = CalculateSpaceAfter(section);
            // A leftover of one unit or less, zero, or a negative value gets no row of its own.
            // WriteSection uses the same test, so both passes agree.
            if (spaceAft > 1)
            {
                m_virtualWorksheet.AddRowBoundary(curY + spaceAft);
                curY += spaceAft;
            }

            if (section.BottomLine)
            {
                // Closes the bottom line with a boundary one line thickness below the current Y,
                // so the line gets its own row.
                int x = curY + section.BottomLineThickness;
                m_virtualWorksheet.AddRowBoundary(x);
            }

            // The cursor advances by the declared section height rather than the summed parts, so
            // later sections start at the same Y in both passes.
            m_totalReportY += section.Height;
        }

        /// <summary>
        /// Only the start of the gap is recorded; the next boundary added after the cursor moves
        /// closes this row.
        /// </summary>
        public override void MeasureSkip(int height)
        {
            if (height <= 0) return;
            m_virtualWorksheet.AddRowBoundary(m_totalReportY);
            m_totalReportY += height;
        }

        public override void StartMeasureSubreport(PageSetup pageSetup, int subreportIndex)
        {
            // Each subreport index gets its own fresh sheet of boundaries. SortedList.Add throws
            // if the same index is measured twice before Close clears the list.
            m_virtualWorksheet = new VirtualExcelSheet();
            m_virtualWorksheets.Add(subreportIndex, m_virtualWorksheet);
            m_totalReportY = 0;
        }

        /// <summary>
        /// Creates the Excel row at the skip's starting Y, then merges it across the full width, so
        /// the blank gap appears as one merged row.
        /// </summary>
        public override void WriteSkip(int height)
        {
            if (height <= 0) return;
            GetExcelRow(m_totalReportY);
            int rowIdx = m_virtualWorksheet.GetRowIndex(m_totalReportY);
            MergeFullRow(rowIdx);
            m_totalReportY += height;
        }

        /// <summary>
        /// The first call builds the package: workbook part, styles part, shared string part and
        /// the Sheets list, all with ids from the shared relationship counter. Later calls first
        /// finalize the sheet written so far, because its SheetData and merge lists are replaced by
        /// InitNewSheet.
        /// </summary>
        public override void StartSubreport(PageSetup pageSetup, int subreportIndex)
        {
            if (m_firstSubreport)
            {
                // xlsx encoding
                m_output = OpenOutput();
                m_excelDoc = SpreadsheetDocument.Create(m_output, SpreadsheetDocumentType.Workbook);

                // Create the new WorkbookPart
                m_workbookPart = m_excelDoc.AddWorkbookPart();

                var workbookStylesPart1 = m_workbookPart.AddNewPart<WorkbookStylesPart>(CreateNewRelationshipID());
                GenerateWorkbookStylesPartContent(workbookStylesPart1);

                SharedStringTablePart sharedStringTablePart = m_workbookPart.AddNewPart<SharedStringTablePart>(CreateNewRelationshipID());
                GenerateSharedStringTablePart1Content(sharedStringTablePart);

                m_sheets = GenerateWorkbookPartContent(m_workbookPart);
                chartRenderer = new ChartRenderer();
                chartRenderer.Format = Data.ChartImageFormat;
                chartRenderer.Dpi = Data.ChartImageDpi;

                m_firstSubreport = false;
            }
            else
            {
                FinalizeWorksheetPart(m_worksheetPart);               
            }
            // Throws if this index was never measured. CalculateBoundaries must run before any row
            // or cell lookup on this sheet.
            m_virtualWorksheet = m_virtualWorksheets[subreportIndex];
            m_virtualWorksheet.CalculateBoundaries();

            m_pageSetup = pageSetup;
            // The sheet name uses the current id, and InitNewSheet then increments it, so sheets
            // are named Sheet1, Sheet2 and so on in order.
            m_worksheetPart = InitNewSheet("Sheet" + m_curSheetID);
        }

        /// <summary>
        /// Adds a manual row break at the Excel row that holds the current report Y. Row indexes of
        /// 0 or 1 are skipped, so no break is placed before the first rows.
        /// </summary>
        public override void StartNewPage()
        {
            int rowIndex = m_virtualWorksheet.GetRowIndex(m_totalReportY);
            if (rowIndex <= 1) return;
            if (m_rowBreaks == null)
            {
                m_rowBreaks = new RowBreaks();
            }
            // Max spans the break across the sheet's full column range. The count is kept
            // separately and written to ManualBreakCount in FinalizeWorksheetPart.
            Break newBreak = new Break { Id = (uint)(rowIndex), Max = 16383U, ManualPageBreak = true };
            m_rowBreaks.Append(newBreak);
            ++m_pageBreaksCount;
        }

        /// <summary>
        /// Follows the same vertical steps as MeasureSection, so every Y used here matches a
        /// boundary recorded in that pass. Floating images are placed first at absolute positions.
        /// WriteBorders runs after the table to flush border cells that StoreBorders queued for
        /// this section.
        /// </summary>
        public override void WriteSection(dalraRa.ReportingCoreBase.Section section)
        {
            if (section == null) return;

            WriteFloatingImages(section);

            int curY = m_totalReportY;
            if (section.TopLine)
            {
                WriteLine(curY, section.TopLineColor);
                curY += section.TopLineThickness;
            }

            Table table = section.Table;
            WriteTable(table, 0, curY, false);
            curY += CalculateTableHeight(table);

            int spaceAft = CalculateSpaceAfter(section);
            if (spaceAft > 1)
            {
                // Only creates the Excel row for the trailing gap, so it gets its measured height;
                // no cells are written into it.
                var row = GetExcelRow(curY);
                curY += spaceAft;
            }

            if (section.BottomLine)
            {
                WriteLine(curY, section.BottomLineColor);
            }
            WriteBorders();
            m_totalReportY += section.Height;
        }

        #endregion

        #region Init methods

        /// <summary>
        /// Registers a worksheet part and a Sheet entry under the same relationship id. It then
        /// resets every piece of per-sheet state, including the row cache, because cached rows
        /// belong to the previous SheetData. The Worksheet element itself is built later by
        /// FinalizeWorksheetPart.
        /// </summary>
        private WorksheetPart InitNewSheet(string sheetName)
        {
            string relationshipID = CreateNewRelationshipID();
            WorksheetPart worksheetPart = m_workbookPart.AddNewPart<WorksheetPart>(relationshipID);
            var sheet = new Sheet() { Name = sheetName, SheetId = m_curSheetID++, Id = relationshipID };
            m_sheets.Append(sheet);

            m_sheetData = new SheetData();
            m_mergeCells = new MergeCells();
            m_hyperlinks = null;
            m_rowBreaks = null;
            m_drawingsPart = null;
            m_imageSourceCache = new Cache<FileSource, string>(AddImageSource);

            m_rowCount = 0;
            m_totalReportY = 0;
            m_pageBreaksCount = 0;

            m_excelRowCache = new Cache<int, Row>(this.CreateNewRow);

            return worksheetPart;
        }

        /// <summary>
        /// Draws a horizontal rule as a full-width merged row whose first cell carries a style made
        /// from the line colour. The row boundary at y must already have been recorded by the
        /// measuring pass.
        /// </summary>
        private void WriteLine(int y, Color color)
        {
            // assumes that current row boundary exists

            Row row = GetExcelRow(y);

            // merge all columns
            int idx = m_virtualWorksheet.GetRowIndex(y);
            // The range spans the whole row, for example "A5:F5", so the cell created below takes
            // the range's first reference, "A5".
            string range = m_virtualWorksheet.GetRowRange(idx);
            var mergeCell = new MergeCell() { Reference = range };
            m_mergeCells.Append(mergeCell);

            // создаём ячейку
            string startCell = range.Split(':')[0];
            var cell = new Cell() { CellReference = startCell };

            // устанавливаем цвет ячейки
            m_styleHelper.SetCellStyle(cell, color);

            row.Append(cell);
        }

        /// <summary>
        /// Only image objects among the section's objects are written here. Their Top is relative
        /// to the section, so the section's starting Y is added. The null table cell marks them as
        /// not belonging to any table cell.
        /// </summary>
        private void WriteFloatingImages(Section section)
        {
            IEnumerable<ImageObject> imageObjects = section.Objects.OfType<ImageObject>();

            foreach (ImageObject iO in imageObjects)
            {
                WriteImageObject(iO, iO.Left, m_totalReportY + iO.Top, null);
            }
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Merges every column of one Excel row (zero-based index into the virtual sheet) into a
        /// single range.
        /// </summary>
        private void MergeFullRow(int rowIdx)
        {
            string range = m_virtualWorksheet.GetRowRange(rowIdx);
            var mergeCell = new MergeCell() { Reference = range };
            m_mergeCells.Append(mergeCell);
        }

        /// <summary>
        /// Height is the table's top offset plus all row heights. For example, Top 40 with rows 100
        /// and 120 gives 260. A null table counts as 0.
        /// </summary>
        private int CalculateTableHeight(Table table)
        {
            if (table == null) return 0;
            int height = table.Top;

            foreach (TableRow tr in table.Rows)
            {
                height += tr.Height;
            }
            return height;
        }

        /// <summary>
        /// Returns what is left of the section height after the top line, the table offset, the
        /// table rows and the bottom line. For example, 500 - 20 - 30 - 200 - 20 = 230. The result
        /// can be zero or negative, which callers treat as no space.
        /// </summary>
        private int CalculateSpaceAfter(Section section)
        {
            int result = section.Height;

            if (section.TopLine)
            {
                result -= section.TopLineThickness;
            }

            if (section.Table != null)
            {
                result -= section.Table.Top;
                foreach (TableRow tr in section.Table.Rows)
                {
                    result -= tr.Height;
                }
            }

            if (section.BottomLine)
            {
                result -= section.BottomLineThickness;
            }

            return result;
        }

        /// <summary>
        /// Serves both passes through the measurement flag. When measuring, it registers column
        /// boundaries, a boundary at the table start and at each row start, and each cell's
        /// boundaries. When writing, it emits cells at the same X and Y. Subtable cells recurse at
        /// the cell's own position, so nested tables add boundaries to the same sheet.
        /// </summary>
        private void WriteTable(Table table, int tableX, int tableY, bool measurement)
        {
            if (table == null) return;

            if (measurement)
            {
                m_virtualWorksheet.AddTableColumnsBoundaries(table, tableX);
                m_virtualWorksheet.AddRowBoundary(tableY);
            }

            int curY = tableY;
            // A positive top offset becomes its own full-width merged row above the table rows.
            if (table.Top > 0)
            {
                if (!measurement)
                {
                    GetExcelRow(curY);
                    MergeFullRow(m_virtualWorksheet.GetRowIndex(curY));
                }
                curY += table.Top;
                if (measurement)
                {
                    m_virtualWorksheet.AddRowBoundary(curY);
                }
            }
            int numofCol = table.ColumnCount;
            int numofRow = table.RowCount;
            for (int i = 0; i < numofRow; i++)
            {
                if (measurement)
                {
                    m_virtualWorksheet.AddRowBoundary(curY);
                }
                int curX = tableX + table.Left;
                for (int j = 0; j < numofCol; j++)
                {
                    // The indexer takes the column first, then the row.
                    TableCell tableCell = table[j, i];
                    // Cells covered by a merge are skipped, but X still advances by the column
                    // width so later columns stay aligned.
                    if (table.GetMergeState(j, i) == MergeState.ContinueMerge)
                    {
                        curX += table.Columns[j].Width;
                        continue;
                    }
                    if (!measurement)
                    {
                        bool isMergedCell;
                        string r;
                        string cellRange = m_virtualWorksheet.GetExcelCellRange(curX, curY, tableCell.Size, out r, out isMergedCell);
                        // For a merged range with a border, the border is split onto the range's
                        // edge cells. WriteCell later folds the entry for the first cell into that
                        // cell's own border; WriteBorders emits the rest.
                        if (isMergedCell && HasBorder(tableCell))
                        {
                            StoreBorders(tableCell, cellRange);
                        }
                    }
                    if (tableCell.Content is SubtableObject)
                    {
                        Table subtable = (tableCell.Content as SubtableObject).Subtable;
                        WriteTable(subtable, curX, curY, measurement);
                    }
                    else
                    {
                        if (measurement)
                        {
                            m_virtualWorksheet.AddCellBoundaries(curX, curY, tableCell.Size);
                        }
                        else
                        WriteCell(tableCell, curX, curY);
                    }

                    curX += table.Columns[j].Width;
                }
                curY += table.Rows[i].Height;
            }
        }

        /// <summary>
        /// A cell with exactly one inline and no hyperlink is written directly. A TextRun becomes
        /// an inline string value; a NumericRun becomes a number with its format. A single inline
        /// of any other type returns with no style and no value. Every other case, including empty
        /// text, gets the cell style and goes through WriteCellContent.
        /// </summary>
        private void WriteCell(TableCell tableCell, int colX, int rowY)
        {
            bool isMergedCell;
            string cellReference;
            string rangeReference = m_virtualWorksheet.GetExcelCellRange(colX, rowY, tableCell.Size, out cellReference, out isMergedCell);

            // create cell with styles
            if (isMergedCell)
            {
                var mergeCell = new MergeCell() { Reference = rangeReference };
                m_mergeCells.Append(mergeCell);
            }
            var cell = new Cell() { CellReference = cellReference };
            var row = GetExcelRow(rowY);
            row.Append(cell);

            Thick extraBorder;
            // A border queued for this exact cell by an earlier merged neighbour is combined into
            // the table cell's own border and removed from the queue, so WriteBorders does not
            // emit a second cell with the same reference.
            if (m_cell2Border.TryGetValue(cellReference, out extraBorder))
            {
                tableCell.Border = UnionBorders(tableCell.Border, extraBorder);
                m_cell2Border.Remove(cellReference);
            }

            Content content = tableCell.Content;
            if (content is TextObject)
            {
                var flatIterator = new InlineFlatIterator((content as TextObject).Inlines);
                var enumerator = flatIterator.GetEnumerator();
                if (enumerator.MoveNext() && flatIterator.HypelinkUrls.Count == 0)
                {
                    TextInline tInl = enumerator.Current;
                    if (!enumerator.MoveNext())
                    {
                        if (tInl is TextRun)
                        {
                            m_styleHelper.SetCellStyle(cell, tableCell, null);
                            CellValue cellValue = new CellValue((tInl as TextRun).Text);
                            cell.DataType = CellValues.String;
                            cell.Append(cellValue);
                            return;
                        }
                        if (tInl is NumericRun)
                        {
                            NumericRun nR = (NumericRun)tInl;
                            m_styleHelper.SetCellStyle(cell, tableCell, nR.Format);
                            // The invariant culture keeps '.' as the decimal separator whatever
                            // the machine's locale is.
                            CellValue cellValue = new CellValue(Convert.ToString(nR.Value, System.Globalization.CultureInfo.InvariantCulture));
                            cell.DataType = CellValues.Number;
                            cell.Append(cellValue);
                        }
                        return;
                    }
                }
            }
            m_styleHelper.SetCellStyle(cell, tableCell, null);
            WriteCellContent(content, cell, tableCell, colX, rowY);
        }

        /// <summary>
        /// Turns each queued edge border into a style-only cell in its Excel row. The cell is
        /// inserted before the first existing cell whose reference compares greater, which keeps
        /// the row's cells in reference order. The queue is emptied afterwards so the next section
        /// starts clean.
        /// </summary>
        private void WriteBorders()
        {
            foreach (var pair in m_cell2Border)
            {
                var cellReference = pair.Key;
                Cell excelCell = new Cell() { CellReference = cellReference };
                var border = pair.Value;
                m_styleHelper.SetCellStyle(excelCell, border);

                int rowY = m_virtualWorksheet.GetExcelCellRowBoundary(cellReference);
                var excelRow = GetExcelRow(rowY);
                // find correct position to insert Cell
                bool inserted = false;
                foreach (var excellChild in excelRow)
                {
                    if (excellChild is Cell)
                    {
                        if (VirtualExcelSheet.CompareCellReferences(GetExcelCellReference(excellChild as Cell), cellReference) > 0)
                        {
                            excelRow.InsertBefore(excelCell, excellChild);
                            inserted = true;
                            break;
                        }
                    }
                }
                if (!inserted)
                {
                    excelRow.Append(excelCell);
                }
            }
            m_cell2Border.Clear();
        }

        /// <summary>
        /// Takes the thicker value on each side. For example, (1,0,0,0) and (0,2,0,0) give
        /// (1,2,0,0).
        /// </summary>
        private Thick UnionBorders(Thick border1, Thick border2)
        {
            return new Thick(Math.Max(border1.Left, border2.Left), Math.Max(border1.Top, border2.Top),
                Math.Max(border1.Right, border2.Right), Math.Max(border1.Bottom, border2.Bottom));
        }

        private bool HasBorder(TableCell tableCell)
        {
            if (tableCell.Border.Left > 0 || tableCell.Border.Right > 0 ||
                tableCell.Border.Top > 0 || tableCell.Border.Bottom > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits a merged range's border into single-cell entries. The left border goes on every
        /// row of the first column, the right border on every row of the last column, the top
        /// border on every column of the first row, and the bottom border on every column of the
        /// last row. Entries already present are combined with UnionBorders. A reference without
        /// ':' is left alone.
        /// </summary>
        private void StoreBorders(TableCell tableCell, string rangeReference)
        {
            string[] corners = rangeReference.Split(':');
            if (corners.Length <= 1) return;
            string startColumn;
            int startRow;
            VirtualExcelSheet.ParceCellReference(corners[0], out startColumn, out startRow);
            string endColumn;
            int endRow;
            VirtualExcelSheet.ParceCellReference(corners[1], out endColumn, out endRow);

            if (tableCell.Border.Left > 0)
            {
                var leftBorder = new Thick { Left = tableCell.Border.Left, Bottom = 0, Right = 0, Top = 0 };
                for (int rowIndex = startRow; rowIndex <= endRow; ++rowIndex)
                {
                    string cellReference = string.Format("{0}{1}", startColumn, rowIndex);
                    Thick extraBorder;
                    if (m_cell2Border.TryGetValue(cellReference, out extraBorder))
                    {
                        m_cell2Border[cellReference] = UnionBorders(leftBorder, extraBorder);
                    }
                    else
                    {
                        m_cell2Border[cellReference] = leftBorder;
                    }
                }
            }
            if (tableCell.Border.Right > 0)
            {
                var rightBorder = new Thick { Left = 0, Bottom = 0, Right = tableCell.Border.Right, Top = 0 };
                for (int rowIndex = startRow; rowIndex <= endRow; ++rowIndex)
                {
                    string cellReference = string.Format("{0}{1}", endColumn, rowIndex);
                    Thick extraBorder;
                    if (m_cell2Border.TryGetValue(cellReference, out extraBorder))
                    {
                        m_cell2Border[cellReference] = UnionBorders(rightBorder, extraBorder);
                    }
                    else
                    {
                        m_cell2Border[cellReference] = rightBorder;
                    }
                }
            }
            if (tableCell.Border.Top > 0)
            {
                var topBorder = new Thick { Left = 0, Bottom = 0, Right = 0, Top = tableCell.Border.Top };
                // The loop stops at the column after endColumn. For example, for B3:D5 the stop
                // value is E, so the top border goes on B3, C3 and D3.
                for (string colName = VirtualExcelSheet.GetNextExcelColumnID(endColumn), column = startColumn;
                    column != colName;
                    column = VirtualExcelSheet.GetNextExcelColumnID(column))
                {
                    string cellReference = string.Format("{0}{1}", column, startRow);
                    Thick extraBorder;
                    if (m_cell2Border.TryGetValue(cellReference, out extraBorder))
                    {
                        m_cell2Border[cellReference] = UnionBorders(topBorder, extraBorder);
                    }
                    else
                    {
                        m_cell2Border[cellReference] = topBorder;
                    }
                }
            }
            if (tableCell.Border.Bottom > 0)
            {
                var bottomBorder = new Thick { Left = 0, Bottom = tableCell.Border.Bottom, Right = 0, Top = 0 };
                for (string colName = VirtualExcelSheet.GetNextExcelColumnID(endColumn), column = startColumn;
                    column != colName;
                    column = VirtualExcelSheet.GetNextExcelColumnID(column))
                {
                    string cellReference = string.Format("{0}{1}", column, endRow);
                    Thick extraBorder;
                    if (m_cell2Border.TryGetValue(cellReference, out extraBorder))
                    {
                        m_cell2Border[cellReference] = UnionBorders(bottomBorder, extraBorder);
                    }
                    else
                    {
                        m_cell2Border[cellReference] = bottomBorder;
                    }
                }
            }
        }

        // вывод содержимого ячейки таблицы в Excel
        private void WriteCellContent(Content content, Cell excelCell, TableCell tableCell, int colX, int rowY)
        {
            if (content is TextObject)
            {
                WriteTextObject(excelCell, content as TextObject);
            }
            else if (content is ImageObject)
            {
                ImageObject image = content as ImageObject;
                WriteImageObject(image, colX, rowY, tableCell);
            }
            else if (content is ChartObject)
            {
                var bitmap = chartRenderer.RenderChart(content as ChartObject);
                WriteImageObject(bitmap, colX, rowY, tableCell);
            }
        }

        /// <summary>
        /// One counter feeds the workbook-level and worksheet-level relationship ids, including
        /// hyperlinks and drawings, so no two ids from it repeat within the package.
        /// </summary>
        private const string RelationshipIdFormat = "rId{0}";
        private int m_curRelationshipID = 1;
        private string CreateNewRelationshipID()
        {
            return string.Format(RelationshipIdFormat, m_curRelationshipID++);
        }

        /// <summary>
        /// Counts rows created on the current sheet; CreateNewRow uses it to decide whether it must
        /// search for an insert position.
        /// </summary>
        private int m_rowCount;
        private SpreadsheetDocument m_excelDoc;
        private WorkbookPart m_workbookPart;
        private PageSetup m_pageSetup;
        private WorksheetPart m_worksheetPart;
        private SheetData m_sheetData;
        private RowBreaks m_rowBreaks;
        private uint m_pageBreaksCount;
        private DrawingsPart m_drawingsPart;
        private Hyperlinks m_hyperlinks;
        private Sheets m_sheets;

        /// <summary>
        /// Vertical cursor in twips, the same unit as row heights (CreateNewRow divides by 20 to
        /// get points). It is reset to 0 at the start of each measuring and writing pass.
        /// </summary>
        private int m_totalReportY;
        private VirtualExcelSheet m_virtualWorksheet;
        private MergeCells m_mergeCells;
        private SharedStringTable m_sharedStringTable;
        /// <summary>
        /// Index that the next shared string item gets; it must stay equal to the number of items
        /// already appended, because cells refer to items by position.
        /// </summary>
        private int m_sharedStringTableItemsCount;
        private SortedList<int, VirtualExcelSheet> m_virtualWorksheets = new SortedList<int, VirtualExcelSheet>();

        private ExcelStyleSheetHelper m_styleHelper;
        private Stream m_output;

        /// <summary>
        /// Edge borders waiting to be written, keyed by cell reference such as "C3". StoreBorders
        /// fills it, WriteCell takes out the entries that match cells it writes, and WriteBorders
        /// flushes the rest after each section.
        /// </summary>
        private Dictionary<string, Thick> m_cell2Border = new Dictionary<string, Thick>();

        private uint m_imageObjectId;
        /// <summary>
        /// Counter for image part relationship ids. It is separate from m_curRelationshipID and is
        /// not reset per sheet.
        /// </summary>
        private uint m_imageSourceId;
        private Cache<FileSource, string> m_imageSourceCache;

        /// <summary>
        /// Keyed by report Y, not by row index, and built over CreateNewRow.
        /// </summary>
        private Cache<int, Row> m_excelRowCache;
        private uint m_curSheetID = 1;
        private bool m_firstSubreport = true;

        private void GenerateWorkbookStylesPartContent(WorkbookStylesPart workbookStylesPart1)
        {
            Stylesheet stylesheet = new Stylesheet();
            // The helper wraps the stylesheet; Close calls ApplyStyles on it before the package is
            // saved.
            m_styleHelper = new ExcelStyleSheetHelper(stylesheet);
            workbookStylesPart1.Stylesheet = stylesheet;
        }

        private void GenerateSharedStringTablePart1Content(SharedStringTablePart sharedStringTablePart1)
        {
            // The item counter is reset together with the table so that shared string indexes
            // start at 0.
            m_sharedStringTable = new SharedStringTable();
            m_sharedStringTableItemsCount = 0;

            sharedStringTablePart1.SharedStringTable = m_sharedStringTable;
        }

        /// <summary>
        /// Converts the virtual row's height from twips to points, for example 300 / 20 = 15.
        /// RowIndex is one-based. When the index is below the number of rows already created,
        /// SheetData is searched for the first row with a larger "r" and the new row goes before
        /// it; otherwise it is appended.
        /// </summary>
        private Row CreateNewRow(int y)
        {
            int rowIdx = m_virtualWorksheet.GetRowIndex(y);
            double rowHeight = m_virtualWorksheet.GetRowHeight(rowIdx) / 20.0;
            Row row = new Row() { RowIndex = (uint)(rowIdx + 1), Height = rowHeight, CustomHeight = true };
            bool inserted = false;
            if (rowIdx < m_rowCount)
            {
                foreach (var x in m_sheetData)
                {
                    if (x is Row)
                    {
                        if (int.Parse(x.GetAttribute("r", "").Value) > rowIdx + 1)
                        {
                            m_sheetData.InsertBefore(row, x);
                            inserted = true;
                            break;
                        }
                    }
                }
            }
            if (!inserted)
            {
                m_sheetData.Append(row);
            }

            m_rowCount++;
            return row;
        }

        /// <summary>
        /// Despite its name, the parameter is any report Y inside the current sheet, which the row
        /// cache resolves to an Excel row.
        /// </summary>
        private Row GetExcelRow(int m_curSectionY)
        {
            // Searching current row
            return m_excelRowCache[m_curSectionY];
        }

        /// <summary>
        /// Builds one rich-text shared string item with a Run per TextRun or Br. Each run clones
        /// the base run properties and adds bold, italic or underline. Only the first queued
        /// hyperlink URL is attached, and it applies to the whole cell as an external relationship.
        /// An empty inline list leaves the cell without a value.
        /// </summary>
        private void WriteTextObject(Cell excelCell, TextObject textObject)
        {
            var inlinesIterator = new InlineFlatIterator(textObject.Inlines);
            var inlineEnumerator = inlinesIterator.GetEnumerator();
            if (!inlineEnumerator.MoveNext())
            {
                return;
            }
            SharedStringItem runs = new SharedStringItem();
            RunProperties rPr0 = CreateRunProperties(textObject);
            if (inlinesIterator.HypelinkUrls.Count > 0)
            {
                string url = inlinesIterator.HypelinkUrls.Peek();
                string newRId = CreateNewRelationshipID();
                m_worksheetPart.AddHyperlinkRelationship( new Uri(FixURL(url)), true,  newRId);
                if (m_hyperlinks == null)
                {
                    m_hyperlinks = new Hyperlinks();
                }
                string reference = GetExcelCellReference(excelCell);
                var hyperLink = new Hyperlink
                {
                    Reference = reference,
                    Id = newRId
                };
                m_hyperlinks.Append(hyperLink);
            }
            
            do
            {
                var inline = inlineEnumerator.Current;
                string textString;
                if (inline is Br)
                {
                    textString = "\n";
                }
                else if (inline is TextRun)
                {
                    textString = (inline as TextRun).Text;
                }
                else
                {
                    // Inside a do-while, continue jumps to the MoveNext condition, so inlines of
                    // other types are skipped and the loop still advances.
                    continue;
                }

                bool isBold = inline.IsBold;
                bool isItalic = inline.IsItalic;
                bool isUnderline = inline.IsUnderlined;

                RunProperties rPr = (RunProperties)rPr0.CloneNode(true);
                if (isBold)
                {
                    rPr.Append(new Bold());
                }
                if (isItalic)
                {
                    rPr.Append(new Italic());
                }
                if (isUnderline)
                {
                    rPr.Append(new Underline());
                }
                Text text = new Text(textString);
                if (inline is Br)
                {
                    // Preserving whitespace keeps the newline text from being dropped when the
                    // shared string is read.
                    text.Space = SpaceProcessingModeValues.Preserve;
                }
                runs.Append(new Run(rPr, text));

            }
            while (inlineEnumerator.MoveNext());

            m_sharedStringTable.Append(runs);
            excelCell.DataType = CellValues.SharedString;
            // The cell stores the item's position in the shared string table, and the counter
            // moves past it.
            CellValue cellValue = new CellValue { Text = (m_sharedStringTableItemsCount++).ToString() };
            excelCell.Append(cellValue);
        }

        private string GetExcelCellReference(Cell cell)
        {
            return cell.GetAttribute("r", "").Value;
        }

        /// <summary>
        /// Used as the factory of the image source cache. It copies the file into a new image part
        /// of the current drawings part with content type image/png and returns its relationship
        /// id. m_drawingsPart must already exist, as CreateDrawingsPart sets it.
        /// </summary>
        private string AddImageSource(FileSource source)
        {
            string r = string.Format(RelationshipIdFormat, ++m_imageSourceId);
            var imagePart = m_drawingsPart.AddNewPart<ImagePart>("image/png", r);
            using (var fileStream = source.Directory.OpenRead(source.FileName))
            {
                imagePart.FeedData(fileStream);
            }
            return r;
        }

        /// <summary>
        /// Creates the current sheet's drawings part with the spreadsheet drawing and DrawingML
        /// namespaces declared. FinalizeWorksheetPart links it to the worksheet through a Drawing
        /// element.
        /// </summary>
        private void CreateDrawingsPart()
        {
            var drawing = new WorksheetDrawing();
            drawing.AddNamespaceDeclaration("xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
            drawing.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            
            m_drawingsPart = m_worksheetPart.AddNewPart<DrawingsPart>(CreateNewRelationshipID());
            m_drawingsPart.WorksheetDrawing = drawing;
        }

        private static long TwipsToEMUs(int twips)
        {
            // There are 914400 EMUs and 1440 twips per inch, so one twip is 635 EMUs; for example,
            // 1440 twips gives 914400.
            return twips * 635L;
        }
        #endregion

        #region Generated methods

        // Generates content of workbookPart1.
        private Sheets GenerateWorkbookPartContent(WorkbookPart workbookPart)
        {
            Workbook workbook1 = new Workbook();
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            FileVersion fileVersion1 = new FileVersion() { ApplicationName = "xl", LastEdited = "4", LowestEdited = "4", BuildVersion = "4506" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews1 = new BookViews();
            WorkbookView workbookView1 = new WorkbookView() { XWindow = 0, YWindow = 90, WindowWidth = (UInt32Value)28755U, WindowHeight = (UInt32Value)12585U };

            bookViews1.Append(workbookView1);

            Sheets sheets1 = new Sheets();
            CalculationProperties calculationProperties1 = new CalculationProperties() { CalculationId = (UInt32Value)125725U };

            workbook1.Append(fileVersion1);
            workbook1.Append(workbookProperties1);
            workbook1.Append(bookViews1);
            workbook1.Append(sheets1);
            workbook1.Append(calculationProperties1);

            workbookPart.Workbook = workbook1;

            return sheets1;
        }

        // Generates content of worksheetPart1.
        private Worksheet FinalizeWorksheetPart(WorksheetPart worksheetPart)
        {
            Worksheet worksheet = new Worksheet();
            worksheet.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            SheetViews sheetViews = new SheetViews();
            SheetView sheetView = new SheetView() { TabSelected = true, WorkbookViewId = (UInt32Value)0U };

            sheetViews.Append(sheetView);
            SheetFormatProperties sheetFormatProperties = new SheetFormatProperties() { DefaultRowHeight = 15D };

            Columns columns = m_virtualWorksheet.CreateExcelColumns();

            Thick margin = m_pageSetup.Margin;
            // Converts the margins from twips to inches using Twips.PerInch, the unit PageMargins
            // expects.
            double left = margin.Left *100 / Twips.PerInch / 100.0;
            double right = margin.Right * 100 / Twips.PerInch / 100.0;
            double top = margin.Top * 100 / Twips.PerInch / 100.0;
            double bottom = margin.Bottom * 100 / Twips.PerInch / 100.0;
            PageMargins pageMargins = new PageMargins() 
            { 
                Left = left, 
                Right = right, 
                Top = top, 
                Bottom = bottom, 
                Header = 0D,
                Footer = 0D 
            };
            // FitToHeight of 0 puts no limit on the number of pages vertically.
            DocumentFormat.OpenXml.Spreadsheet.PageSetup pageSetup = new DocumentFormat.OpenXml.Spreadsheet.PageSetup() { FitToHeight = 0U, Orientation = OrientationValues.Portrait, HorizontalDpi = (UInt32Value)300U };

            worksheet.Append(sheetViews);
            worksheet.Append(sheetFormatProperties);
            worksheet.Append(columns);
            worksheet.Append(m_sheetData);
            worksheet.Append(m_mergeCells);
            if (m_hyperlinks != null)
            {
                worksheet.Append(m_hyperlinks);
            }
            worksheet.Append(pageMargins);
            worksheet.Append(pageSetup);
            if (m_rowBreaks != null)
            {
                // The break count must match the number of Break elements added by StartNewPage.
                m_rowBreaks.ManualBreakCount = (UInt32Value)m_pageBreaksCount;
                worksheet.Append(m_rowBreaks);
            }
            if (m_drawingsPart != null)
            {
                worksheet.Append(new Drawing() { Id = worksheetPart.GetIdOfPart(m_drawingsPart) });
            }

            worksheetPart.Worksheet = worksheet;
            return worksheet;
        }
        #endregion

        #region Support methods
        /// <summary>
        /// Decodes a Base64 string into a readable in-memory stream.
        /// </summary>
        private Stream GetBinaryDataStream(string base64String)
        {
            return new MemoryStream(System.Convert.FromBase64String(base64String));
        }
        #endregion
    }
}
