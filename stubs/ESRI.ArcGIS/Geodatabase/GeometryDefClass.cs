// Stand-in for the host GIS framework's geometry definition (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	public class GeometryDefClass : IGeometryDef
	{
		public esriGeometryType GeometryType { get; set; }

		public ISpatialReference SpatialReference { get; set; }
	}
}
