// Stand-in for the host GIS framework's geometry interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface IGeometry
	{
	}
}
