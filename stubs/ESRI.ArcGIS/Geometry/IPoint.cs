// Stand-in for the host GIS framework's point interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface IPoint : IGeometry
	{
		double X { get; set; }
		double Y { get; set; }
		void PutCoords(double X, double Y);
	}
}
