/*
 * Runs the customer match level summary report on the sample customers and checks the counts and
 * percentages in its CSV. It then checks that an empty selection or a polygon layer throws before
 * any output folder exists.
 */
using System.IO;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.Carto;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(RuntimeFolder.Collection)]
	public class MatchLevelTests : IClassFixture<RuntimeFolder>, IClassFixture<SampleDataset>
	{
		private readonly RuntimeFolder m_folder;

		public MatchLevelTests(RuntimeFolder folder)
		{
			m_folder = folder;
		}

		private static IFeatureLayer Layer(string name)
		{
			return new FeatureLayerClass { FeatureClass = RuntimeFolder.OpenSample(name) };
		}

		private BAMatchLevelSummaryReportsBuilder Builder(IFeatureLayer layer, string output)
		{
			return new BAMatchLevelSummaryReportsBuilder
			{
				FeatureLayer = layer,
				ReportTemplatePath = RuntimeFolder.Template("Customer Match Level"),
				OutputFolder = m_folder.Path(output),
				ReportTitle = "Match levels",
				ReportFormats = new[] { "csv" }
			};
		}

		[Fact]
		public void CustomersAreCountedByTheMatchLevelsOfTheDataset()
		{
			Builder(Layer("customers"), "levels").Build();

			// The builder names its CSV after the output folder with a " (Screen)" suffix.
			string csv = File.ReadAllText(m_folder.Path("levels/levels (Screen).csv"));
			// Percentages are of the 16 customers in the total row: 6 / 16 = 37.50, 2 / 16 = 12.50
			// and 1 / 16 = 6.25.
			Assert.Contains("\"Address Points\",\"MA\",\"6\",\"37.50\"", csv);
			Assert.Contains("\"ZIP+4 Centroids\",\"M4\",\"2\",\"12.50\"", csv);
			Assert.Contains("\"ZIP+2 Centroids\",\"M2\",\"1\",\"6.25\"", csv);
			Assert.Contains("\"Unmatched\",\"UX\",\"1\",\"6.25\"", csv);
			Assert.Contains("\"\",\"\",\"16\",\"100.00\"", csv);
			Assert.Contains("4 customers matched at the level Street Addresses.", csv);
		}

		[Fact]
		public void NoCustomersOrNoPointsStopTheReportBeforeItsFolderIsMade()
		{
			IFeatureLayer customers = Layer("customers");
			var noSelection = Builder(customers, "none");
			// A freshly opened layer has nothing selected, so using the selected features leaves
			// no customers to count.
			noSelection.UseSelectedFeatures = true;
			Assert.Equal(80246, Assert.Throws<BAGPUserInfoException>(() => noSelection.Build()).ErrorCode);
			// A polygon layer such as counties raises the general BAGPException rather than the
			// user-info exception.
			Assert.Throws<BAGPException>(() => Builder(Layer("counties"), "polygons").Build());
			Assert.False(Directory.Exists(m_folder.Path("none")));
			Assert.False(Directory.Exists(m_folder.Path("polygons")));
		}
	}
}
