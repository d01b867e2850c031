// Stand-in for the host GIS framework's geometry type values (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public enum esriGeometryType
	{
		esriGeometryNull = 0,
		esriGeometryPoint = 1,
		esriGeometryMultipoint = 2,
		esriGeometryPolyline = 3,
		esriGeometryPolygon = 4,
		esriGeometryEnvelope = 5,
		esriGeometryBag = 17
	}
}
