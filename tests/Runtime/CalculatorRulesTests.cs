using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using Xunit;
using static dalraRa.Tests.Runtime.CalculatorTests;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// The rules that the trade-area calculators rest on, over the fusion sample (see CalculatorTests).
	/// </summary>
	[Collection(Templates.TemplateFolder.Collection)]
	public class CalculatorRulesTests : SampleDataset
	{
		[Fact]
		public void UnionByFieldMergesTheShapesAndKeepsOnlyTheAttributesTheFeaturesShare()
		{
			FusionReportMeta meta = Fusion("demographics");
			var demographics = (DemographicMeta)meta.Calculators["demographics"];
			demographics.UnionBy = "STORE_ID";
			demographics.RawFields.Add(new FieldMeta { Name = "STORE", MapTo = "STORE_ID" });
			// REGION_ID is no summarization of the data; each area gets its region's ID, none here.
			demographics.Fields.Add(new FieldMeta { Name = "REGION", MapTo = "REGION_ID" });

			ReportDataTable table = Run(meta).Tables["demographics"];

			// S1's rings overlap: the union is the larger ring, counted once.
			Assert.Equal(new object[] { 13500.0, 9000.0, 4500.0 }, Column(table, "TOTPOP"));
			Assert.Equal(new object[] { "S1", "S2", "S3" }, Column(table, "STORE"));
			Assert.Equal(new object[] { null, "S2_1", "S3_1" }, Column(table, "AREA_ID"));
			Assert.Equal(new object[] { "", "", "" }, Column(table, "REGION"));
		}

		[Fact]
		public void WholeLayerRowFollowsTheBoundariesOrStandsAlone()
		{
			FusionReportMeta meta = Fusion("headers", "demographics");
			var headers = (SpecialTradeAreaFieldsMeta)meta.Calculators["headers"];
			var demographics = (DemographicMeta)meta.Calculators["demographics"];
			headers.SummarizationOptions = SummarizationOptions.esriBABoth;
			headers.Fields.Add(new SpecialField { Name = "AREA_DESC2" });
			headers.RawFields["AREA_ID"].SetValue(TradeAreaCalculatorMeta.WholeLayerValueProperty, "ALL");
			demographics.SummarizationOptions = SummarizationOptions.Union;

			ReportDataSource data = Run(meta);

			ReportDataTable table = data.Tables["headers"];
			Assert.Equal(new object[] { "S1_1", "S1_2", "S2_1", "S3_1", "ALL" }, Column(table, "AREA_ID"));
			Assert.Equal("Whole Layer", table.Rows[4].GetValue("AREA_DESC2"));
			Assert.Equal("TradeAreas", table.Rows[4].GetValue("SITE_NAME"));
			// Without the whole layer's own values, attributes the features do not share are left out.
			Assert.Null(table.Rows[4].GetValue("STORE_ID"));
			// The union of all boundaries covers 14 block groups once each.
			Assert.Equal(new object[] { 25000.0 }, Column(data.Tables["demographics"], "TOTPOP"));
		}

		[Fact]
		public void SpecialFieldsFallBackToOtherFieldsOfTheBoundaries()
		{
			FusionReportMeta meta = Fusion("headers");
			var headers = (SpecialTradeAreaFieldsMeta)meta.Calculators["headers"];
			headers.RawFields.Remove("STORE_NAME");
			headers.Fields.Add(new SpecialField { Name = "AREA_DESC2" });
			headers.MultiRing = true;

			ReportDataTable table = Run(meta).Tables["headers"];

			// No Match_addr, no STORE_NAME raw field: the address is the store's ID.
			Assert.Equal("S2", table.Rows[2].GetValue("STORE_ADDR"));
			// No AREA_DESC2 nor (multi-ring) AREA_DESC3: the description.
			Assert.Equal("0 - 2 miles", table.Rows[1].GetValue("AREA_DESC2"));
		}

		[Fact]
		public void StandardGeographyBoundariesGetTheirAreasHeadersAndDescriptions()
		{
			string folder = Path.Combine(Path.GetTempPath(), "stdgeo-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				var samples = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(Path.Combine(Reporting.ReportFiles.Samples, "data"), 0);
				IWorkspace workspace = new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
				var boundaries = (IFeatureClass)((IDataset)samples.OpenFeatureClass("tradeareas")).Copy("sites", workspace);
				// Sites made of block groups: S1_1 of four, S1_2 of one, S2_1 and S3_1 of two (object IDs of usa.shp).
				File.WriteAllText(Path.Combine(folder, "sites.shp.xml"), @"<metadata><StdGeoLevels IsLocal='true' DSLayerID='BlockGroups' Version='10.1'>
  <Feature OID='0'><Area OID='0'/><Area OID='1'/><Area OID='4'/><Area OID='5'/></Feature>
  <Feature OID='1'><Area OID='10'/></Feature><Feature OID='2'><Area OID='14'/><Area OID='15'/></Feature>
  <Feature OID='3'><Area OID='12'/><Area OID='13'/></Feature></StdGeoLevels></metadata>");
				FusionReportMeta meta = Fusion("headers", "demographics");
				meta.Calculators["headers"].SetValue(TradeAreaCalculatorMeta.BoundariesProperty, new LayerReference { FeatureClass = boundaries });
				meta.Calculators["demographics"].SetValue(TradeAreaCalculatorMeta.BoundariesProperty, new LayerReference { FeatureClass = boundaries });
				((SpecialTradeAreaFieldsMeta)meta.Calculators["headers"]).Fields.Add(new SpecialField { Name = "AREA_DESC2" });

				ReportDataSource data = Run(meta);

				ReportDataTable headers = data.Tables["headers"];
				// At most three headers within about 60 characters, "..." for the rest.
				Assert.Equal("060710001 Block Group 1, 060710002 Block Group 2...", headers.Rows[0].GetValue("STORE_ADDR"));
				Assert.Equal("4 Block Groups", headers.Rows[0].GetValue("AREA_DESC2"));
				Assert.Equal("060710011 Block Group 11", headers.Rows[1].GetValue("STORE_ADDR"));
				Assert.Equal("Block Group", headers.Rows[1].GetValue("AREA_DESC2"));
				// The demographics sum the areas that the metadata names, whatever the shapes.
				Assert.Equal(new object[] { 5000.0, 2000.0, 4900.0, 4500.0 }, Column(data.Tables["demographics"], "TOTPOP"));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void CorrectRingsNumbersTheRingsOfEachStoreFromOne()
		{
			var infos = new List<BoundaryInfoData>
			{
				new BoundaryInfoData { StoreId = "A", RingId = "3" },
				new BoundaryInfoData { StoreId = "B", RingId = "5" },
				new BoundaryInfoData { StoreId = "A", RingId = "1" },
				new BoundaryInfoData { StoreId = "B", RingId = "x" },
			};

			ReportFrameworkUtilities.CorrectRings(infos);

			Assert.Equal(new[] { "2", "2", "1", "1" }, infos.Select(i => i.RingId));
		}
	}
}
