// Stand-in for the host GIS framework's area interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface IArea
	{
		double Area { get; }
		IPoint Centroid { get; }
	}
}
