/*
 * Opens the fixture's TEST dataset through the dataset manager's data query. It covers a shapefile
 * layer opened as a feature class and as a table, layers and datasets that are not catalogued, and
 * how a layer's folder is chosen among the data folders and the preset folder. The three tests
 * share one DatasetCatalogueFixture, so the catalogue is built once for the class.
 */
using System.IO;
using System.Linq;
using BADatasetsManagerLib;
using dalraRa.Common;
using dalraRa.DSManager;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace dalraRa.Tests.DSManager
{
	public class DataQueryTests : IClassFixture<DatasetCatalogueFixture>
	{
		private readonly DatasetCatalogueFixture m_catalogue;

		public DataQueryTests(DatasetCatalogueFixture catalogue)
		{
			m_catalogue = catalogue;
		}

		[Fact]
		public void LayerOpensAsFeatureClassAndTable()
		{
			// Confirms the manager found the fixture's catalogue through the environment variable
			// before any layer is opened.
			Assert.NotNull(new DSManagerFactory().CreateDSManager("").Datasets.FindDatasetByID("TEST"));
			IDataQuery query = DatasetUtilities.GetBADataQuery();

			IFeatureClass counties = query.get_FeatureClass("Counties", "TEST");
			ITable table = query.get_Table("Counties", "TEST");

			Assert.Equal("counties", ((IDataset)counties).Name);
			Assert.Equal(new[] { "FID", "Shape", "NAME", "POP" },
				Enumerable.Range(0, counties.Fields.FieldCount).Select(i => counties.Fields.get_Field(i).Name));
			IFeatureCursor features = counties.Search(null, false);
			int count = 0;
			while (features.NextFeature() != null)
				count++;
			Assert.Equal(3, count);
			ICursor rows = table.Search(null, false);
			Assert.NotNull(rows.NextRow());
			// Only the second data folder has a boundaries subfolder, which the Counties layer's
			// DATABASE property names, so the workspace is found there.
			Assert.Equal(Path.Combine(m_catalogue.Root, "second", "boundaries"), ((IDataset)table).Workspace.PathName);
		}

		[Fact]
		public void UnknownLayerOpensNothingAndUnknownDatasetFails()
		{
			var query = new DataQuery(0);

			Assert.Null(query.get_FeatureClass("Roads", "TEST"));
			Assert.Equal("", query.get_FullPath("Roads", "TEST"));
			var error = Assert.Throws<BAException>(() => query.get_Table("Counties", "NOSUCHDATASET"));
			Assert.Equal("Cannot open table. LayerId = 'Counties'", error.Message);
		}

		[Fact]
		public void DataFoldersAreSearchedInOrderThenThePresetFolder()
		{
			string first = Path.Combine(m_catalogue.Root, "first"), second = Path.Combine(m_catalogue.Root, "second");

			Assert.Equal(new[] { first, second }, DatasetUtilities.GetDemographyDataDirs("TEST"));
			Assert.Empty(DatasetUtilities.GetDemographyDataDirs("NOSUCHDATASET"));
			Assert.True(DataQuery.CheckFilePath(first, "census.gdb"));
			Assert.False(DataQuery.CheckFilePath(first, "counties.shp"));
			Assert.False(DataQuery.CheckFilePath("", "census.gdb"));
			// Tracts resolves in first, the earlier data folder, although second also holds
			// census.gdb; Blocks has PathType Preset, so it is looked for in the preset folder
			// instead.
			Assert.Equal(Path.Combine(first, "census.gdb", "tracts"), DataQuery.GetFullPath("Tracts", "TEST"));
			Assert.Equal(Path.Combine(m_catalogue.Root, "preset", "blocks.gdb", "blocks"), DataQuery.GetFullPath("Blocks", "TEST"));
		}
	}
}
