using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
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
			foreach (string name in meta.Calculators.Select(c => c.Name).ToArray())
				if (!calculators.Contains(name))
					meta.Calculators.Remove(name);
			return meta;
		}

		internal static ReportDataSource Run(FusionReportMeta meta)
		{
			var data = new ReportDataSource();
			using (var calculator = new FusionReportCalculator(meta))
				calculator.Execute(data);
			return data;
		}

		internal static object[] Column(ReportDataTable table, string column)
		{
			return Enumerable.Range(0, table.Rows.Count).Select(i => table.Rows[i].GetValue(column)).ToArray();
		}

		[Fact]
		public void FusionReportBuilderWritesMetadataDataAndTheReportOfEachFormat()
		{
			string folder = Path.Combine(Path.GetTempPath(), "fusion-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				var builder = new FusionReportBuilder(Template("fusion").Meta) { OutputFolder = folder, Formats = new[] { "csv", "html" } };

				builder.Run();

				string name = Path.GetFileName(folder);
				Assert.Equal(new[] { "metadata.xml", name + " (Screen).csv", name + " (Screen).html" }, builder.CreatedFiles.Select(Path.GetFileName));
				Assert.True(File.Exists(Path.Combine(folder, "data.xml")));
				string csv = File.ReadAllText(builder.CreatedFiles[1]);
				Assert.Contains("\"S1_2\",\"0 - 2 miles\",\"13,500\",\"5,400\",\"2.50\",\"62.5\",\"45,756\"", csv);
				Assert.Contains("\"Store Three\",\"Pharmacy\",\"0.24\",\"SE\"", csv);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void SpecialFieldsComeFromTheBoundariesAttributes()
		{
			ReportDataTable headers = Run(Fusion("headers")).Tables["headers"];

			Assert.Equal(new object[] { "S1_1", "S1_2", "S2_1", "S3_1" }, Column(headers, "AREA_ID"));
			// No address field: the store's name stands in; latitude from LATITUDE, formatted.
			Assert.Equal("Store Two", headers.Rows[2].GetValue("STORE_ADDR"));
			Assert.Equal("34.060000", headers.Rows[2].GetValue("STORE_LAT"));
			Assert.Equal("-117.190000", headers.Rows[2].GetValue("STORE_LONG"));
			Assert.Equal("TradeAreas", headers.Rows[0].GetValue("SITE_NAME"));
		}

		[Fact]
		public void DemographicsSumTheBlockGroupsInsideEachBoundaryAndEvaluateCalculatedFields()
		{
			ReportDataTable demographics = Run(Fusion("demographics")).Tables["demographics"];

			Assert.Equal(new object[] { 5000.0, 13500.0, 9000.0, 4500.0 }, Column(demographics, "TOTPOP"));
			Assert.Equal(new object[] { 2000.0, 5400.0, 3600.0, 1800.0 }, Column(demographics, "TOTHH"));
			ReportDataRow s1 = demographics.Rows[0];
			// Income: the average of the block groups weighted by their households.
			Assert.Equal(42840.0, (double)s1.GetValue("MEDHINC"), 6);
			Assert.Equal(2.5, s1.GetValue("AVGHHSZ"));              // VB
			Assert.Equal(62.5, (double)s1.GetValue("PCT_OWNER"), 6); // VB percentage
			Assert.Equal(42.84, (double)s1.GetValue("INCOME_K"), 6); // JavaScript
			Assert.Equal(2.5, (double)s1.GetValue("PCT_VACANT"), 6); // Python
			Assert.Equal(85.68, (double)s1.GetValue("INC_IDX"), 6);  // index to 50000
		}

		[Fact]
		public void DataCollectionVariablesComeFromTheirCollectionsDemographics()
		{
			FusionReportMeta meta = Fusion("collections");
			var collections = (DataCollectionsMeta)meta.Calculators["collections"];
			// A two-part name in the other order ("variable.collection", any case) is found too.
			collections.Fields["OWNER"].MapTo = "OWNER_CY.housing";

			ReportDataTable table = Run(meta).Tables["collections"];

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
				Assert.Equal(files[0], files[1]);
				Assert.Equal(3, files.Distinct().Count());
				using (var bitmap = new Bitmap(files[2].OpenRead()))
				{
					Assert.Equal(781, bitmap.Width);
					// The trade area fills the middle of the picture; its corner is white.
					Assert.True(bitmap.GetPixel(390, 292).B < 200);
					Assert.True(bitmap.GetPixel(2, 2).B > 240);
				}
			}
		}

		[Fact]
		public void StdGeoValuesListTheBlockGroupsEachBoundaryCovers()
		{
			ReportDataTable stdgeo = Run(Fusion("stdgeo")).Tables["stdgeo"];

			Assert.Equal(19, stdgeo.Rows.Count);
			Assert.Equal(new object[] { "060710013", "060710014" }, Enumerable.Range(0, stdgeo.Rows.Count)
				.Where(i => (string)stdgeo.Rows[i].GetValue("AREA_ID") == "S3_1").Select(i => stdgeo.Rows[i].GetValue("BG_ID")));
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
		public void LocatorListsTheNearestPointsOfEachStore()
		{
			FusionReportMeta meta = Fusion("nearest");
			ReportDataTable nearest = Run(meta).Tables["nearest"];

			Assert.Equal(6, nearest.Rows.Count);
			Assert.Equal(new object[] { "S1", "S1", "S2", "S2", "S3", "S3" }, Column(nearest, "STORE_ID"));
			ReportDataRow s3 = nearest.Rows[4];
			Assert.Equal("Pharmacy", s3.GetValue("BUSINESS"));
			Assert.Equal(0.2369, (double)s3.GetValue("DISTANCE"), 3);
			Assert.Equal("SE", s3.GetValue("DIRECTION"));
			Assert.Equal("Miles", ((LocatorMeta)meta.Calculators["nearest"]).DistanceAlias);
		}

		[Fact]
		public void ScriptsComputeOverTheQueriedRecords()
		{
			ReportDataTable ratios = Run(Fusion("headers", "demographics", "ratios")).Tables["ratios"];

			Assert.Equal(new object[] { 2.5, 2.5, 2.5, 2.5 }, Column(ratios, "POP_PER_HH").Select(Convert.ToDouble).Cast<object>());
			Assert.Equal("0 - 2 miles", ratios.Rows[1].GetValue("AREA_DESC"));
		}
	}
}
