// Stand-in for the host GIS framework's active view interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	/// <summary>A view that draws a map (data view) or a page (page layout).</summary>
	public interface IActiveView
	{
		IMap FocusMap { get; }
		IScreenDisplay ScreenDisplay { get; }
		/// <summary>The part of the map that the view shows.</summary>
		IEnvelope Extent { get; set; }
		/// <summary>Draws the view on the device given, into the pixel bounds, showing the visible bounds.</summary>
		void Output(int hDC, int Dpi, ref tagRECT pixelBounds, IEnvelope VisibleBounds, ITrackCancel TrackCancel);
	}
}
