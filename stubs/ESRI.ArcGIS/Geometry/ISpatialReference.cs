// Stand-in for the host GIS framework's spatial reference interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface ISpatialReference
	{
	}
}
