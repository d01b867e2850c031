// Stand-in for the host GIS framework's coordinate systems (stubs/ESRI.ArcGIS, see README): a name,
// and the well-known text of a shapefile's .prj file.
namespace ESRI.ArcGIS.Geometry
{
	public class SpatialReferenceClass : ISpatialReference
	{
		public string Name { get; set; }

		public int FactoryCode { get; set; }

		public string WellKnownText { get; set; }
	}
}
