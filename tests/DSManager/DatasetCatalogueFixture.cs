/*
 * Builds a temporary catalogue with one dataset, TEST, for the dataset manager tests: empty .gdb
 * folders, a three-polygon counties shapefile and a datasets.xml that describes them. It then
 * points the manager's settings environment variable at that file. Dispose clears the variable and
 * deletes the folder, so the catalogue exists only while the fixture does.
 */
using System;
using System.IO;
using BADatasetsManagerLib;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

namespace dalraRa.Tests.DSManager
{
	/// <summary>
	/// A dataset TEST in a temporary folder, made the catalogue of the dataset manager:
	///   first/census.gdb                      data folder 1
	///   second/boundaries/counties.shp        data folder 2 (3 polygons, NAME and POP), census.gdb
	///   preset/blocks.gdb                     the preset folder
	/// </summary>
	public sealed class DatasetCatalogueFixture : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), "dsmanager-" + Guid.NewGuid().ToString("N"));

		public DatasetCatalogueFixture()
		{
			Directory.CreateDirectory(Path.Combine(Root, "first", "census.gdb"));
			Directory.CreateDirectory(Path.Combine(Root, "second", "census.gdb"));
			Directory.CreateDirectory(Path.Combine(Root, "second", "boundaries"));
			Directory.CreateDirectory(Path.Combine(Root, "preset", "blocks.gdb"));
			WriteCounties(Path.Combine(Root, "second", "boundaries", "counties.shp"));
			File.WriteAllText(Path.Combine(Root, "datasets.xml"),
				@"<Datasets>
  <Dataset ID='TEST' PresetDataDir='preset'>
    <DataDir>first</DataDir>
    <DataDir>second</DataDir>
    <Layer ID='Counties' LayerName='counties' WorkspaceType='ShapefileWorkspace'>
      <Property Name='FileToFind'>counties</Property>
      <Property Name='DATABASE'>boundaries</Property>
    </Layer>
    <Layer ID='Tracts' LayerName='tracts' WorkspaceType='GDBWorkspace'>
      <Property Name='FileToFind'>census</Property>
    </Layer>
    <Layer ID='Blocks' LayerName='blocks' WorkspaceType='GDBWorkspace' PathType='Preset'>
      <Property Name='FileToFind'>blocks</Property>
    </Layer>
  </Dataset>
</Datasets>");
			// Environment variables are process-wide, so any code in the test run that reads the
			// manager's settings sees this catalogue until Dispose.
			Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, Path.Combine(Root, "datasets.xml"));
		}

		private static void WriteCounties(string path)
		{
			var options = new ShapefileWriterOptions(ShapeType.Polygon);
			options.AddCharacterField("NAME", 16);
			options.AddNumericInt32Field("POP");
			var factory = new GeometryFactory();
			using (var writer = Shapefile.OpenWrite(path, options))
			{
				for (int i = 0; i < 3; i++)
				{
					// Polygon i is the unit square from y = i to y = i + 1, closed by repeating
					// its first corner; for example, i = 2 spans (0,2) to (1,3).
					writer.Geometry = factory.CreatePolygon(new[] { new Coordinate(0, i), new Coordinate(0, i + 1), new Coordinate(1, i + 1), new Coordinate(1, i), new Coordinate(0, i) });
					writer.Fields["NAME"].Value = "County " + i;
					// Gives POP values of 0, 100 and 200 for counties 0 to 2.
					writer.Fields["POP"].Value = 100 * i;
					writer.Write();
				}
			}
		}

		public void Dispose()
		{
			// The variable is cleared as well as the folder deleted, so code that runs later in
			// the process does not read a catalogue that no longer exists.
			Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, null);
			Directory.Delete(Root, true);
		}
	}
}
