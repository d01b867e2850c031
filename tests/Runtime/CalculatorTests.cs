/*
 * Runs calculators of the fusion sample template through FusionReportCalculator and checks the
 * tables they fill. Fusion trims a copy of the template to the named calculators, and Run executes
 * them into a new ReportDataSource. Column reads one column across the rows of a table. These
 * three helpers are internal static, so rule tests in the same collection can reuse them. Tests in
 * the same xUnit collection run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// Each calculator of examples/ReportHost/samples/fusion through FusionReportCalculator over the
	/// sample dataset: trade areas S1_1 (block groups 1, 2, 5, 6), S1_2 (1-3, 5-7, 9-11), S2_1
	/// (11, 12, 15, 16) and S3_1 (13, 14); block group k has 900 + 100k people, 2/5 of them
	/// households, a quarter of them owners, 9 + k vacant homes and an income of 39000 + 1000k.
	/// </summary>
	[Collection(Templates.TemplateFolder.Collection)]
	public class CalculatorTests : SampleDataset
	{
		/// <summary>The template with only the calculators named.</summary>
		internal static FusionReportMeta Fusion(params string[] calculators)
		{
			FusionReportMeta meta = Template("fusion").Meta;
			// The names are copied with ToArray first, so removing calculators does not change the
			// sequence being enumerated.
			foreach (string name in meta.Calculators.Select(c => c.Name).ToArray())
				if (!calculators.Contains(name))
					meta.Calculators.Remove(name);
			return meta;
		}

		internal static ReportDataSource Run(FusionReportMeta meta)
		{
			var data = new ReportDataSource();
			// The calculator is disposed once Execute returns, and the filled data source is
			// returned.
			using (var calculator = new FusionReportCalculator(meta))
				calculator.Execute(data);
			return data;
		}

		internal static object[] Column(ReportDataTable table, string column)
		{
			// The values come back in row order as boxed objects, so the expected arrays must use
			// the same types, such as 13500.0 and not 13500.
			return Enumerable.Range(0, table.Rows.Count).Select(i => table.Rows[i].GetValue(column)).ToArray();
		}

		[Fact]
		public void FusionReportBuilderWritesMetadataDataAndTheReportOfEachFormat()
		{
			// Each run gets its own temporary folder, which the finally block deletes even when an
			// assertion fails.
			string folder = Path.Combine(Path.GetTempPath(), "fusion-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				var builder = new FusionReportBuilder(Template("fusion").Meta) { OutputFolder = folder, Formats = new[] { "csv", "zip" } };

				builder.Run();

				string name = Path.GetFileName(folder);
				// CreatedFiles lists metadata.xml first, then one "(Screen)" report named after
				// the folder for each format. data.xml is written but not listed.
				Assert.Equal(new[] { "metadata.xml", name + " (Screen).csv", name + " (Screen).zip" }, builder.CreatedFiles.Select(Path.GetFileName));
				Assert.True(File.Exists(Path.Combine(folder, "data.xml")));
				string csv = File.ReadAllText(builder.CreatedFiles[1]);
				// S1_2 covers block groups 1-3, 5-7 and 9-11. The sum of k is 54, so its people
				// are 9 × 900 + 5400 = 13500. Its households are 2/5 of that, 5400, which gives
				// 2.50 people per household.
				Assert.Contains("\"S1_2\",\"0 - 2 miles\",\"13,500\",\"5,400\",\"2.50\",\"62.5\",\"45,756\"", csv);
				Assert.Contains("\"Store Three\",\"Pharmacy\",\"0.24\",\"SE\"", csv);
				// The map series' picture of each store, in the MAP column, is shown in the store's group.
				using (var zip = new ZipArchive(File.OpenRead(builder.CreatedFiles[2])))
				{
					string html = new StreamReader(zip.GetEntry("main.html").Open()).ReadToEnd();
					string[] pictures = Regex.Matches(html, "<img src=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
					// Each src must name an entry in the zip, and three different pictures are
					// expected, one per store.
					Assert.Equal(3, pictures.Distinct().Count());
					Assert.All(pictures, p => Assert.NotNull(zip.GetEntry(p)));
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}

			// A locator without a points filter measures in the default units.
			FusionReportMeta nearest = Fusion("nearest");
			var locator = (LocatorMeta)nearest.Calculators["nearest"];
			// Removing the points filter tests the locator's default units.
			locator.PointsFilter = null;
			Run(nearest);
			// Run writes the units it used back onto the meta.
			Assert.Equal("Miles", locator.DistanceAlias);
		}

		[Fact]
		public void SpecialFieldsComeFromTheBoundariesAttributes()
		{
			ReportDataTable headers = Run(Fusion("headers")).Tables["headers"];

			Assert.Equal(new object[] { "S1_1", "S1_2", "S2_1", "S3_1" }, Column(headers, "AREA_ID"));
			// No address field: the store's name stands in; latitude from LATITUDE, formatted.
			Assert.Equal("Store Two", headers.Rows[2].GetValue("STORE_ADDR"));
			// Coordinates are written with six decimals.
			Assert.Equal("34.060000", headers.Rows[2].GetValue("STORE_LAT"));
			Assert.Equal("-117.190000", headers.Rows[2].GetValue("STORE_LONG"));
			Assert.Equal("TradeAreas", headers.Rows[0].GetValue("SITE_NAME"));
		}

		[Fact]
		public void DataCollectionVariablesComeFromTheirCollectionsDemographics()
		{
			FusionReportMeta meta = Fusion("collections");
			var collections = (DataCollectionsMeta)meta.Calculators["collections"];
			// A two-part name in the other order ("variable.collection", any case) is found too.
			collections.Fields["OWNER"].MapTo = "OWNER_CY.housing";

			ReportDataTable table = Run(meta).Tables["collections"];

			// Each value is a quarter of the area's people. For S1_1 (k = 1, 2, 5, 6), that is
			// (3600 + 1400) / 4 = 1250.
			Assert.Equal(new object[] { 1250.0, 3375.0, 2250.0, 1125.0 }, Column(table, "OWNER"));
		}

		[Fact]
		public void MapSeriesDrawsOneJpegPerStore()
		{
			var data = new ReportDataSource();
			using (var calculator = new FusionReportCalculator(Fusion("images")))
			{
				calculator.Execute(data);
				ReportDataTable images = data.Tables["images"];
				FileSource[] files = Column(images, "MAP").Cast<FileSource>().ToArray();
				// Rows 0 and 1 are S1_1 and S1_2, both of store S1, so they share a picture.
				Assert.Equal(files[0], files[1]);
				Assert.Equal(3, files.Distinct().Count());
			}
		}

		[Fact]
		public void StdGeoValuesListTheBlockGroupsEachBoundaryCovers()
		{
			ReportDataTable stdgeo = Run(Fusion("stdgeo")).Tables["stdgeo"];

			// One row per block group in each area: 4 + 9 + 4 + 2 = 19.
			Assert.Equal(19, stdgeo.Rows.Count);
			Assert.Equal(new object[] { "060710013", "060710014" }, Enumerable.Range(0, stdgeo.Rows.Count)
				.Where(i => (string)stdgeo.Rows[i].GetValue("AREA_ID") == "S3_1").Select(i => stdgeo.Rows[i].GetValue("BG_ID")));
			// Rows 0-3 belong to S1_1, 4-12 to S1_2 and 13-16 to S2_1, so row 17 is block group
			// 13: 900 + 1300 = 2200.
			Assert.Equal(2200, Convert.ToInt32(stdgeo.Rows[17].GetValue("BG_POP")));
		}

		[Fact]
		public void SummarizePointsCountsAndSumsThePointsInsideEachBoundary()
		{
			ReportDataTable points = Run(Fusion("points")).Tables["points"];

			Assert.Equal(new[] { 3, 5, 2, 1 }, Column(points, "BUSINESSES").Select(Convert.ToInt32));
			Assert.Equal(new[] { 25.0, 49.0, 50.0, 15.0 }, Column(points, "EMPLOYEES").Select(Convert.ToDouble));
		}

		[Fact]
		public void ScriptsComputeOverTheQueriedRecords()
		{
			// The ratios script reads the records of the headers and demographics tables, so those
			// calculators run too.
			ReportDataTable ratios = Run(Fusion("headers", "demographics", "ratios")).Tables["ratios"];

			// Households are 2/5 of the people, so each area has 2.5 people per household.
			Assert.Equal(new object[] { 2.5, 2.5, 2.5, 2.5 }, Column(ratios, "POP_PER_HH").Select(Convert.ToDouble).Cast<object>());
			Assert.Equal("0 - 2 miles", ratios.Rows[1].GetValue("AREA_DESC"));
		}
	}
}
