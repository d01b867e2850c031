// Stand-in for the host GIS framework's polygon interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface IPolygon : IGeometry
	{
	}
}
