/*
 * Opens the xlsx and s.xlsx outputs of the sample report with the OpenXML SDK and checks what
 * landed where. For the full layout it checks cell text and types, merges, number formats,
 * borders, hyperlinks, images and drawings; for the stripped form, plain records under column
 * headers. A third test renders a changed copy of the sample and checks that XLSXComparer logs
 * each differing cell and writes a marked workbook. ReportFiles supplies the sample, and Render
 * builds the changed copy through ReportingWrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using dalraRa.ReportingCore;
using dalraRa.ReportingCore.Excel;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;

namespace dalraRa.Tests.Reporting
{
	/// <summary>
	/// The xlsx and s.xlsx outputs of the start's sample through ReportingWrapper, and the
	/// xlsx comparer.
	/// </summary>
	public class ExcelOutputTests
	{
		private static Cell CellWithValue(WorksheetPart sheet, string value)
		{
			// Takes the first cell whose stored value text equals the given text. A cell that
			// keeps its text in the shared string table stores only an index and is not found this
			// way.
			return sheet.Worksheet.Descendants<Cell>().First(c => c.CellValue != null && c.CellValue.Text == value);
		}

		[Fact]
		public void XlsxOfTheSampleHasCellsMergesBordersNumberFormatsLinksTheLogoAndTheCharts()
		{
			byte[] xlsx = ReportFiles.RenderSample("xlsx");
			using (var document = SpreadsheetDocument.Open(new MemoryStream(xlsx), false))
			{
				WorksheetPart sheet = document.WorkbookPart.WorksheetParts.Single();
				Stylesheet styles = document.WorkbookPart.WorkbookStylesPart.Stylesheet;
				var formats = styles.CellFormats.Elements<CellFormat>().ToList();

				Assert.Equal("Store Sales", CellWithValue(sheet, "Store Sales").CellValue.Text);
				// the title spans the first 460pt of the 540pt page width
				Assert.Contains("A1:D1", sheet.Worksheet.Descendants<MergeCell>().Select(m => m.Reference.Value));

				Cell sales = CellWithValue(sheet, "97310.25");
				Assert.Equal(CellValues.Number, sales.DataType.Value);
				// A cell's style index picks a CellFormat, whose NumberFormatId in turn picks the
				// custom format code.
				uint numberFormatId = formats[(int)sales.StyleIndex.Value].NumberFormatId.Value;
				Assert.Equal(@"\$#,#0.00", styles.NumberingFormats.Elements<NumberingFormat>().Single(f => f.NumberFormatId.Value == numberFormatId).FormatCode.Value);
				Assert.Equal(HorizontalAlignmentValues.Right, formats[(int)sales.StyleIndex.Value].Alignment.Horizontal.Value);

				// the region total has a line above it
				Cell total = CellWithValue(sheet, "394676.5");
				// The border is found the same way: the style index leads to the CellFormat, and
				// its BorderId leads into the Border list.
				var border = styles.Borders.Elements<Border>().ElementAt((int)formats[(int)total.StyleIndex.Value].BorderId.Value);
				Assert.Equal(BorderStyleValues.Thin, border.TopBorder.Style.Value);

				Hyperlink link = sheet.Worksheet.Descendants<Hyperlink>().Single();
				Assert.Equal("http://www.example.com/stores", sheet.HyperlinkRelationships.Single(r => r.Id == link.Id).Uri.ToString());
				// The link cell stores an index into the shared string table, so its text is read
				// from there.
				string linkText = document.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>()
					.ElementAt(int.Parse(sheet.Worksheet.Descendants<Cell>().Single(c => c.CellReference == link.Reference).CellValue.Text)).InnerText;
				Assert.Equal("Store list online", linkText);

				// the logo of each page header and the chart of each region footer
				var images = sheet.DrawingsPart.ImageParts.Select(p => { using (var s = p.GetStream()) { var m = new MemoryStream(); s.CopyTo(m); return m.ToArray(); } }).ToList();
				byte[] logo = File.ReadAllBytes(Path.Combine(ReportFiles.Samples, "report", "logo.png"));
				// The sheet has three image parts and four drawing anchors. The logo's bytes
				// appear in only one part, so both page headers use that part, and the two other
				// parts are PNG charts.
				Assert.Equal(3, images.Count);
				Assert.Contains(images, i => i.SequenceEqual(logo));
				// Bytes 1 to 3 of a PNG file spell PNG.
				Assert.Equal(2, images.Count(i => !i.SequenceEqual(logo) && i[1] == 'P' && i[2] == 'N' && i[3] == 'G'));
				Assert.Equal(4, sheet.DrawingsPart.WorksheetDrawing.ChildElements.Count);
			}
		}

		[Fact]
		public void StrippedXlsxHoldsTheRecordsOfTheFirstQueryUnderTheirColumnNames()
		{
			using (var document = SpreadsheetDocument.Open(new MemoryStream(ReportFiles.RenderSample("s.xlsx")), false))
			{
				Sheet sheet = document.WorkbookPart.Workbook.Descendants<Sheet>().Single();
				var part = (WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id);
				// Each row becomes the list of its cells, so rows[0] is the header row.
				var rows = part.Worksheet.Descendants<Row>().Select(r => r.Elements<Cell>().ToList()).ToList();

				Assert.Equal("stores", sheet.Name.Value);
				Assert.Equal(new[] { "REGION", "STORE_NAME", "SALES", "CHANGE" }, rows[0].Select(c => c.CellValue.Text));
				// One header row plus seven records.
				Assert.Equal(8, rows.Count);
				// sorted by region and store, as the query asks
				Assert.Equal(new[] { "North", "Castle Square", "97310.25", "0" }, rows[1].Select(c => c.CellValue.Text));
				Assert.Equal(new[] { "South", "Old Quarry", "72600", "0.021" }, rows[7].Select(c => c.CellValue.Text));
				Assert.Equal(CellValues.String, rows[1][1].DataType.Value);
				Assert.Equal(CellValues.Number, rows[1][2].DataType.Value);
			}
		}

		[Fact]
		public void ComparerLogsAndMarksTheCellsWhoseTextDiffers()
		{
			// A random folder holds the four workbooks, and the finally block removes it even when
			// an assertion fails.
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			try
			{
				string basePath = Path.Combine(folder, "base.xlsx");
				string samePath = Path.Combine(folder, "same.xlsx");
				string testPath = Path.Combine(folder, "test.xlsx");
				string marked = Path.Combine(folder, "marked.xlsx");
				byte[] sample = ReportFiles.RenderSample("xlsx");
				File.WriteAllBytes(basePath, sample);
				File.WriteAllBytes(samePath, sample);
				// The template change drops the bold around the region heading, and the data
				// change lowers one store's sales by 45.75.
				File.WriteAllBytes(testPath, Render(t => t.Replace("<b>Region: <d f=\"REGION\" /></b>", "Region: <d f=\"REGION\" />"),
					d => d.Replace("<SALES>61045.75</SALES>", "<SALES>61000</SALES>")));

				// Identical files compare equal.
				Assert.True(new XLSXComparer("same").Compare(basePath, samePath));

				var log = new MemoryStream();
				var comparer = new XLSXComparer("changed") { CmpXLSXPath = marked, LogFile = new StreamWriter(log) };
				Assert.False(comparer.Compare(basePath, testPath));
				// The writer buffers its output, so it is flushed before the log stream is read.
				comparer.LogFile.Flush();
				string text = Encoding.UTF8.GetString(log.ToArray());

				Assert.Contains("$TN: changed", text);
				Assert.Contains("$MSG 'Text' are different. Base Cell(B10): '61045.75', Test Cell(B10): '61000'", text);
				// the region total differs too, the store names do not
				Assert.Contains("Base Cell(B14): '394676.5', Test Cell(B14): '394630.75'", text);
				Assert.DoesNotContain("Elm Park", text);
				// the runs of the region's heading lost their bold
				Assert.Contains("$MSG 'Bold' are different. Base Cell(A7): 'True', Test Cell(A7): 'False'", text);

				using (var document = SpreadsheetDocument.Open(marked, false))
				{
					WorksheetPart sheet = document.WorkbookPart.WorksheetParts.Single();
					Stylesheet styles = document.WorkbookPart.WorkbookStylesPart.Stylesheet;
					// The marked copy gives each differing cell a fill, and the changed sale is
					// looked up by its new value.
					var format = styles.CellFormats.Elements<CellFormat>().ElementAt((int)CellWithValue(sheet, "61000").StyleIndex.Value);
					var fill = styles.Fills.Elements<Fill>().ElementAt((int)format.FillId.Value);
					Assert.Equal("FFFF00FF", fill.PatternFill.ForegroundColor.Rgb.Value);
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// The sample with its template and data changed.
		/// </summary>
		private static byte[] Render(Func<string, string> changeTemplate, Func<string, string> changeData)
		{
			var wrapper = new ReportingWrapper();
			// A fixed current date keeps the date fields the same on every run.
			wrapper.SetCurrentDate("2024-03-31");
			string report = File.ReadAllText(Path.Combine(ReportFiles.Samples, "report", "report.xml"));
			string data = File.ReadAllText(Path.Combine(ReportFiles.Samples, "report-data", "data.xml"));
			// The template and logo are static files and the data file is dynamic. The changes
			// apply to the text before it is encoded.
			wrapper.AddFile("report.xml", Encoding.UTF8.GetBytes(changeTemplate(report)), FileType.Static);
			wrapper.AddFile("logo.png", File.ReadAllBytes(Path.Combine(ReportFiles.Samples, "report", "logo.png")), FileType.Static);
			wrapper.AddFile("data.xml", Encoding.UTF8.GetBytes(changeData(data)), FileType.Dynamic);
			return wrapper.CreateReport("xlsx");
		}
	}
}
