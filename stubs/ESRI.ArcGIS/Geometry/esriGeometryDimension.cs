// Stand-in for the host GIS framework's geometry dimension values (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public enum esriGeometryDimension
	{
		esriGeometryNoDimension = -1,
		esriGeometry0Dimension = 1,
		esriGeometry1Dimension = 2,
		esriGeometry2Dimension = 4
	}
}
