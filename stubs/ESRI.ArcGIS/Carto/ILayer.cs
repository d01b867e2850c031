// Stand-in for the host GIS framework's layer interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	/// <summary>A layer of a map.</summary>
	public interface ILayer
	{
		string Name { get; set; }
		bool Valid { get; }
		IEnvelope AreaOfInterest { get; }
		double MinimumScale { get; set; }
		double MaximumScale { get; set; }
		bool Visible { get; set; }
		bool ShowTips { get; set; }
		string get_TipText(double x, double y, double Tolerance);
		bool Cached { get; set; }
		int SupportedDrawPhases { get; }
		ISpatialReference SpatialReference { set; }
		void Draw(esriDrawPhase DrawPhase, IDisplay Display, ITrackCancel TrackCancel);
	}
}
