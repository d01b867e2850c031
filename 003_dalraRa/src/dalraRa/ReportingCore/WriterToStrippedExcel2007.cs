using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using dalraRa.ReportingCoreBase;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Writer to the Excel-2007 format without the layout: one sheet with the records of the
    /// template's first query, a header row of the column names and one row per record. Numbers
    /// become number cells, everything else text.
    /// </summary>
    class WriterToStrippedExcel2007 : RawDataWriter
    {
        /// <summary>
        /// Only the template's first query is written; a template without queries makes First
        /// throw.
        /// </summary>
        public override void Write()
        {
            ReportDataQuery query = Template.Queries.First();
            DataRecord[] records = Data.QueryData(query).ToArray();

            // The columns are those of the records (joined tables included), else of the table.
            List<string> columns;
            ReportDataTable table;
            if (records.Length > 0)
            {
                // The first record's columns are used for every row, read by name from each
                // record.
                columns = records[0].Columns.Select(c => c.Name).ToList();
            }
            else if (Data.Tables.TryGetValue(query.Table, out table))
            {
                columns = table.Columns.Select(c => c.Name).ToList();
            }
            else
            {
                columns = new List<string>();
            }

            var sheetData = new SheetData();
            // The header is row 1, so records start at row 2.
            sheetData.Append(CreateRow(1, columns.Cast<object>()));
            uint rowIndex = 2;
            foreach (DataRecord record in records)
            {
                sheetData.Append(CreateRow(rowIndex++, columns.Select(c => record.GetValue(new FieldReference(c)))));
            }

            // The document is disposed before the stream, so the package is written out while the
            // stream is still open.
            using (Stream stream = OpenOutput())
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(sheetData);
                // The sheet is tied to its worksheet part by the relationship id; it is the
                // workbook's only sheet, with id 1.
                workbookPart.Workbook.AppendChild(new Sheets(new Sheet()
                {
                    Id = workbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1U,
                    Name = GetSheetName(query.Table)
                }));
            }
        }

        private static Row CreateRow(uint rowIndex, IEnumerable<object> values)
        {
            var row = new Row() { RowIndex = rowIndex };
            int column = 1;
            foreach (object value in values)
            {
                // Every cell carries its reference; the column counter advances for empty values
                // too, so later values keep their columns.
                var cell = new Cell() { CellReference = VirtualExcelSheet.GetExcelCellReferenceByIndexes(column++, (int)rowIndex) };
                // Null and DBNull give a cell with neither type nor value.
                if (value == null || value is DBNull)
                {
                    row.Append(cell);
                    continue;
                }
                cell.DataType = DynamicContentResolver.IsNumber(value) ? CellValues.Number : CellValues.String;
                // Invariant culture gives numbers a '.' decimal separator whatever the machine's
                // culture.
                cell.CellValue = new CellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                row.Append(cell);
            }
            return row;
        }

        /// <summary>
        /// Sheet names are at most 31 characters and hold none of []:*?/\.
        /// </summary>
        private static string GetSheetName(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return "Data";
            }
            // Forbidden characters become underscores, e.g. "a/b" becomes "a_b"; names are then
            // cut to 31 characters. An empty table name gives "Data".
            string name = new string(tableName.Select(c => "[]:*?/\\".IndexOf(c) >= 0 ? '_' : c).ToArray());
            return name.Length > 31 ? name.Substring(0, 31) : name;
        }
    }
}
