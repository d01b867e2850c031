/*
 * Tests the desktop preview of the samples' "preview" template: a CSV rendered into memory, the
 * sample rows each calculator table receives, the default script language, progress reporting, and
 * a chart drawn from preview data. Deriving from SampleDataset sets the sample catalogue and
 * current dataset for the class's lifetime. Each call to Template loads a new ReportTemplateEx, so
 * metadata edits made by one test do not reach another. MemoryOutput captures the rendered bytes
 * and Progressor records range and steps.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using dalraRa.ReportTemplates;
using ESRI.ArcGIS.esriSystem;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// The template editor's preview of examples/ReportHost/samples/preview, whose metadata holds a
	/// calculator of each kind, with sample data in place of calculations.
	/// </summary>
	[Collection(Templates.TemplateFolder.Collection)]
	public class PreviewTests : SampleDataset
	{
		[Fact]
		public void PreviewRendersTheSampleDataOfEveryCalculator()
		{
			var output = new MemoryOutput("csv");

			new DesktopPreviewService().CreatePreview(Template("preview"), output);

			string csv = Encoding.UTF8.GetString(output.Bytes);
			// The UTF-8 text opens with the byte order mark U+FEFF, followed by the quoted report
			// title as the first cell.
			Assert.StartsWith("\ufeff\"Site Overview\"", csv);
			Assert.Contains("\"1_3\",\"3-5 Miles\"", csv);
			Assert.Contains("\"[COUNTY]\"", csv);
			Assert.Contains("\"1\",\"Sample\",\"1.2\",\"NW\"", csv);
		}

		[Fact]
		public void EachCalculatorFillsItsTableWithSampleRows()
		{
			FusionReportMeta meta = Template("preview").Meta;
			((DemographicMeta)meta.Calculators["demographics"]).Fields.Add(new FieldMeta { Name = "REGION", MapTo = "REGION_ID" });
			ReportDataSource data = new DesktopPreviewService().CalculatePreview(meta);

			// Counts pair with the table names by position: "nearest" (seventh) and "notes"
			// (ninth) expect five rows, the rest three.
			Assert.Equal(new[] { 3, 3, 3, 3, 3, 3, 5, 3, 5 },
				new[] { "headers", "demographics", "collections", "images", "stdgeo", "points", "nearest", "ratios", "notes" }.Select(t => data.Tables[t].Rows.Count));
			ReportDataTable demographics = data.Tables["demographics"];
			Assert.Equal(DataType.Double, demographics.Columns["TOTPOP"].Type);
			Assert.Equal(DataType.String, demographics.Columns["REGION"].Type);
			Assert.Equal(new[] { "1_1", "1_2", "1_3" }, Enumerable.Range(0, 3).Select(i => demographics.Rows[i].GetValue("AREA_ID")));
			// Each file of the map series is the placeholder picture.
			var image = (FileSource)data.Tables["images"].Rows[2].GetValue("ImagePath");
			using (var bitmap = new Bitmap(image.OpenRead()))
				Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, bitmap.RawFormat.Guid);
			// Summarize points: sums are integers, counts doubles, each row a multiple of the first.
			ReportDataTable points = data.Tables["points"];
			Assert.Equal(DataType.Integer, points.Columns["EMPLOYEES"].Type);
			// Compared to six decimal places, so a third row worth exactly three times the first
			// passes despite rounding.
			Assert.Equal(3 * (double)points.Rows[0].GetValue("BUSINESSES"), (double)points.Rows[2].GetValue("BUSINESSES"), 6);
			// The random fallback types only Double, Int32 and String fields.
			Assert.Equal("sample", data.Tables["notes"].Rows[4].GetValue("NOTE"));
			Assert.Equal("Site Overview", data.Title);
		}

		[Fact]
		public void ScriptLanguageOfTheReportDefaultsToJavascriptAndPassesToCalculatorsWithoutOne()
		{
			FusionReportMeta meta = Template("preview").Meta;
			meta.ScriptLanguage = "";
			var scripts = (ScriptsMeta)meta.Calculators["ratios"];
			scripts.ScriptLanguage = dalraRa.Shared.ScriptLanguage.NotSpecified;

			new DesktopPreviewService().CalculatePreview(meta);

			Assert.Equal(dalraRa.Shared.ScriptLanguage.JavaScript, (dalraRa.Shared.ScriptLanguage)System.Enum.Parse(typeof(dalraRa.Shared.ScriptLanguage), meta.ScriptLanguage));
			Assert.Equal(dalraRa.Shared.ScriptLanguage.JavaScript, scripts.ScriptLanguage);
		}

		[Fact]
		public void ProgressRangeIsTheSumOfTheCalculatorsEstimatesAndEachHasItsPhase()
		{
			var progressor = new Progressor();
			// The progressor reaches the calculator only through the cancel tracker, so Preview's
			// range and steps land in this object.
			var calculator = new FusionReportCalculator(Template("preview").Meta) { TrackCancel = new CancelTrackerClass { Progressor = progressor } };

			calculator.Preview(new ReportDataSource());

			// Special trade-area fields take 0.1, the eight others 1 each.
			Assert.Equal(810, progressor.MaxRange);
			Assert.Equal(710, progressor.Position);
		}

		[Fact]
		public void ChartPreviewDrawsTheChartOfTheSampleWithPreviewData()
		{
			ReportTemplateEx template = Template("preview");
			ChartObject chart = TreeHelper.GetChildrenRecursively<ChartObject>(template).Single();
			ReportElement cell = chart;
			// Walks up the parents to the enclosing TableCell, which the previewer needs; the
			// sample chart must sit inside a table cell.
			while (!(cell is TableCell))
				cell = cell.Parent;
			var previewer = new ChartPreviewer(chart, (TableCell)cell, new DesktopPreviewService());

			using (var bitmap = new Bitmap(400, 150))
			{
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					previewer.DrawPreview(graphics, new Rectangle(0, 0, 400, 150));
				}
				Assert.False(previewer.MultiRecord);
				// A single data record means the preview fed the chart one record, matching
				// MultiRecord being false.
				Assert.Single((DataRecord[])chart.GetValue(ChartRenderer.DataProperty));
				int drawn = 0;
				// Samples every second pixel on both axes, 200 by 75 points, so more than 500
				// non-white points shows a chart was drawn over the cleared background.
				for (int x = 0; x < 400; x += 2)
					for (int y = 0; y < 150; y += 2)
						if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
							drawn++;
				Assert.True(drawn > 500, drawn + " pixels drawn");
			}
		}

		private static ReportTemplateEx Template(string folder)
		{
			return SampleDataset.Template(folder);
		}

		private class MemoryOutput : IReportOutput
		{
			private readonly MemoryStream m_stream = new MemoryStream();

			public MemoryOutput(string format)
			{
				Format = format;
			}

			public string Format { get; private set; }

			public byte[] Bytes { get { return m_stream.ToArray(); } }

			/// <summary>
			/// Every call returns the same stream; MemoryStream.ToArray in Bytes still returns the
			/// content if the service closes it.
			/// </summary>
			public Stream Open()
			{
				return m_stream;
			}
		}

		private class Progressor : IStepProgressor
		{
			public string Message { get; set; }
			public int MinRange { get; set; }
			public int MaxRange { get; set; }
			public int Position { get; set; }
			public int StepValue { get; set; }

			/// <summary>
			/// Adds StepValue without clamping to MaxRange, so the test sees the raw sum of steps.
			/// </summary>
			public void Step()
			{
				Position += StepValue;
			}
		}
	}
}
