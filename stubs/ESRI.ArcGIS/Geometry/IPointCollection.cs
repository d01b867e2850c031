// Stand-in for the host GIS framework's point collection interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	/// <summary>The vertices of a geometry; of a polygon, ring after ring, each closed by its first point.</summary>
	public interface IPointCollection
	{
		int PointCount { get; }
		IPoint get_Point(int i);
	}
}
