// Stand-in for the host GIS framework's spatial filter (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	public class SpatialFilterClass : QueryFilterClass, SpatialFilter
	{
		public IGeometry Geometry { get; set; }

		public string GeometryField { get; set; }

		public esriSpatialRelEnum SpatialRel { get; set; }
	}
}
