/*
 * Exercises the local data collection in order: check availability, list the variables, calculate
 * them for every trade-area feature, and then rename the collection so that the availability check
 * throws.
 */
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>The COM data collection of the current dataset (SAMPLE, data collection Housing).</summary>
	[Collection(RuntimeFolder.Collection)]
	public class LocalDataCollectionTests : IClassFixture<SampleDataset>
	{
		[Fact]
		public void VariablesOfTheDatasetsCollectionsAreCalculatedForTheFeaturesOfACursor()
		{
			var collection = new BALocalDataCollection();
			collection.CheckDataAvailable();
			IArray variables = collection.GetListOfVariables();
			var workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(Path.GetDirectoryName(RuntimeFolder.Sample("tradeareas.shp")), 0);

			// One result comes back per trade-area feature in cursor order, so the four expected
			// OWNER_CY values line up with the four features.
			var results = (BADataCollectionCalcResults)collection.CalculateFeatures(workspace.OpenFeatureClass("tradeareas").Search(null, false), variables, null, null);

			Assert.Equal("SAMPLE", collection.CollectionName);
			Assert.Equal(new[] { "Housing.OWNER_CY", "Housing.VACANT" }, variables.ToEnumerable<Variable>().Select(v => v.Name));
			Assert.Equal(new object[] { 1250.0, 3375.0, 2250.0, 1125.0 },
				results.Results.Select(r => ((SimpleDemoCalcSummary)r.Summary).Values["Housing.OWNER_CY"]));
			collection.CollectionName = "OTHER";
			// Only the COM error code of the thrown exception is compared.
			Assert.Equal(-2147220139, Assert.Throws<COMException>(() => collection.CheckDataAvailable()).ErrorCode);
		}
	}
}
