// Stand-in for the host GIS framework's segment collection interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface ISegmentCollection
	{
		/// <summary>Makes the geometry the rectangle of the envelope.</summary>
		void SetRectangle(IEnvelope inEnvelope);
	}
}
