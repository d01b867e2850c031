// Stand-in for the host GIS framework's envelope interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	/// <summary>An axis-aligned rectangle.</summary>
	public interface IEnvelope : IGeometry
	{
		double XMin { get; set; }
		double YMin { get; set; }
		double XMax { get; set; }
		double YMax { get; set; }
		double Width { get; set; }
		double Height { get; set; }
		void PutCoords(double XMin, double YMin, double XMax, double YMax);
	}
}
