// Stand-in for the host GIS framework's geometry collection interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface IGeometryCollection
	{
		int GeometryCount { get; }
		IGeometry get_Geometry(int Index);
		void AddGeometry(IGeometry inGeometry);
	}
}
