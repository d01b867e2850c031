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
		/// <summary>Grows the envelope by dx and dy on each side, or by those factors around its centre when asRatio is set.</summary>
		void Expand(double dx, double dy, bool asRatio);
		/// <summary>Grows the envelope to hold the other one too.</summary>
		void Union(IEnvelope inEnvelope);
	}
}
