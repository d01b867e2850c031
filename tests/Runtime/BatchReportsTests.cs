/*
 * Runs the batch report builder over the sample trade areas and the usa data with two report
 * templates, then checks which report folders each output type produces and the values written to
 * their CSV files. Store makes one boundary from the selected ring features of a fresh layer, and
 * Builder creates the output folder, adds the boundaries One and Two and fills in the builder.
 * Each test then calls Build and reads either the returned folder list or the tables kept for
 * appending.
 */
using System.IO;
using System.Linq;
using BAInterfaces;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(RuntimeFolder.Collection)]
	public class BatchReportsTests : IClassFixture<RuntimeFolder>, IClassFixture<SampleDataset>
	{
		/// <summary>
		/// Shared fixture folder; each test writes under its own subfolder name, so the theory's
		/// four runs do not collide.
		/// </summary>
		private readonly RuntimeFolder m_folder;

		public BatchReportsTests(RuntimeFolder folder)
		{
			m_folder = folder;
		}

		/// <summary>A boundary of the sample trade areas: the rings of the store (as the host selects them).</summary>
		private static IBoundaryInfo Store(string name, params int[] rings)
		{
			// A new layer is opened on each call, so the two boundaries have separate selection
			// sets; the object IDs given are the selected rings, e.g. store One gets features 0
			// and 1.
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

		private BABatchReportsBuilder Builder(string output, esriBAReportFrameworkOutputType type, params string[] templates)
		{
			Directory.CreateDirectory(m_folder.Path(output));
			var boundaries = new BoundaryInfoCollection();
			boundaries.Add(Store("One", 0, 1));
			boundaries.Add(Store("Two", 2));
			return new BABatchReportsBuilder
			{
				BoundaryInfos = boundaries,
				DataFeatureClass = RuntimeFolder.OpenSample("usa"),
				ReportTemplates = RuntimeFolder.Strings(templates.Select(RuntimeFolder.Template).ToArray()),
				OutputFolder = m_folder.Path(output),
				OutputType = type,
				ReportFormats = new[] { "csv" }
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
			var builder = Builder(type.ToString(), type, "Demographic Summary", "Housing Summary");

			var folders = builder.Build();

			// The returned folders are sorted before the comparison, so each InlineData row lists
			// its expected names in sorted order, not in build order.
			Assert.Equal(reports.Select(r => Path.Combine(output, r)), Enumerable.Range(0, folders.Count).Select(folders.get_Element).OrderBy(f => f));
			// Each report folder holds a CSV named after the folder; they are joined so the
			// asserts below need not know which file holds which row.
			string csv = string.Concat(reports.Select(r => File.ReadAllText(Path.Combine(output, r, r + ".csv"))));
			Assert.Contains("\"0 - 2 miles\",\"13,500\",\"5,400\",\"45,756\"", csv);
			Assert.Contains("\"0 - 1 mile\",\"3,600\",\"2,250\",\"62.5\"", csv);
		}

		[Fact]
		public void CalculatedTablesAreKeptForTheBoundaryLayerByAreaID()
		{
			var builder = Builder("appended", esriBAReportFrameworkOutputType.INDIVIDUAL_REPORT_FILES, "Housing Summary");
			builder.AddRptDataToBoundary = true;

			builder.Build();

			// Index 1 holds the tables of store Two, as its AREA_ID S2_1 shows below.
			ITable table = builder.DataForAppending[1].Tables.Single();
			Assert.Equal(new[] { "OID", "AREA_ID", "TOTHH", "OWNER", "PCT_OWNER" },
				Enumerable.Range(0, table.Fields.FieldCount).Select(i => table.Fields.get_Field(i).Name));
			IRow row = table.Search(null, false).NextRow();
			// Fields from index 1 on, skipping OID; the percentage is 2,250 owners of 3,600
			// households = 62.5.
			Assert.Equal(new object[] { "S2_1", 3600.0, 2250.0, 62.5 }, Enumerable.Range(1, 4).Select(row.get_Value));
			Assert.Equal("Owner Occupied (%)", builder.DataForAppending[1].Name2Alias["PCT_OWNER"]);
		}
	}
}
