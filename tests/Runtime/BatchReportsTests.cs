using System.IO;
using System.Linq;
using BAInterfaces;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.Carto;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(RuntimeFolder.Collection)]
	public class BatchReportsTests : IClassFixture<RuntimeFolder>, IClassFixture<SampleDataset>
	{
		private readonly RuntimeFolder m_folder;

		public BatchReportsTests(RuntimeFolder folder)
		{
			m_folder = folder;
		}

		/// <summary>A boundary of the sample trade areas: the rings of the store (as the host selects them).</summary>
		private static IBoundaryInfo Store(string name, params int[] rings)
		{
			var layer = new FeatureLayerClass { FeatureClass = RuntimeFolder.OpenSample("tradeareas"), Name = name };
			foreach (int oid in rings)
				layer.SelectionSet.Add(oid);
			return new BoundaryInfo
			{
				Layer = layer, UseSelectedFeatures = true, AreaIDField = "AREA_ID", AreaDescField = "AREA_DESC", StoreIDField = "STORE_ID",
				RingIDField = "RING", StoreNameField = "STORE_NAME",
				SummarizationOptions = esriBAReportSummarizationOptions.esriBAReportSummarizationOptionsIndividualFeatures
			};
		}

		[Theory]
		[InlineData(esriBAReportFrameworkOutputType.INDIVIDUAL_REPORT_FILES, "Demographic Summary - One", "Demographic Summary - Two", "Housing Summary - One", "Housing Summary - Two")]
		[InlineData(esriBAReportFrameworkOutputType.SINGLE_REPORT_FILE, "Stitched - Multiple Sites")]
		[InlineData(esriBAReportFrameworkOutputType.STITCHED_REPORT_FILES_BY_REPORT_TYPE, "Demographic Summary - Multiple Sites", "Housing Summary - Multiple Sites")]
		[InlineData(esriBAReportFrameworkOutputType.STITCHED_REPORT_FILES_BY_BOUNDARY, "Stitched - One", "Stitched - Two")]
		public void EveryTemplateIsCalculatedForEveryBoundaryInTheFilesOfTheOutputType(esriBAReportFrameworkOutputType type, params string[] reports)
		{
			string output = m_folder.Path(type.ToString());
			Directory.CreateDirectory(output);
			var boundaries = new BoundaryInfoCollection();
			boundaries.Add(Store("One", 0, 1));
			boundaries.Add(Store("Two", 2));
			var builder = new BABatchReportsBuilder
			{
				BoundaryInfos = boundaries,
				DataFeatureClass = RuntimeFolder.OpenSample("usa"),
				ReportTemplates = RuntimeFolder.Strings(RuntimeFolder.Template("Demographic Summary"), RuntimeFolder.Template("Housing Summary")),
				OutputFolder = output,
				OutputType = type,
				ReportFormats = new[] { "csv" }
			};

			var folders = builder.Build();

			Assert.Equal(reports.Select(r => Path.Combine(output, r)), Enumerable.Range(0, folders.Count).Select(folders.get_Element).OrderBy(f => f));
			string csv = string.Concat(reports.Select(r => File.ReadAllText(Path.Combine(output, r, r + ".csv"))));
			Assert.Contains("\"0 - 2 miles\",\"13,500\",\"5,400\",\"45,756\"", csv);
			Assert.Contains("\"0 - 1 mile\",\"3,600\",\"2,250\",\"62.5\"", csv);
		}
	}
}
