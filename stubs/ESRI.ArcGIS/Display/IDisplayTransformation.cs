// Stand-in for the host GIS framework's display transformation interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
	/// <summary>Maps the map's coordinates to the display's pixels.</summary>
	public interface IDisplayTransformation
	{
		/// <summary>The part of the map that the display shows.</summary>
		IEnvelope VisibleBounds { get; set; }
	}
}
