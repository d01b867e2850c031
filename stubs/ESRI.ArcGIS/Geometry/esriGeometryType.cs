// Stand-in for the host GIS framework's geometry type values (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public enum esriGeometryType
	{
	}
}
