// Stand-in for the host GIS framework's polygon interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface IPolygon : IGeometry
	{
		/// <summary>Adds vertices so that no segment is longer than maxSegmentLength.</summary>
		void Densify(double maxSegmentLength, double maxDeviation);
	}
}
