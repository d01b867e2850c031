// Stand-in for the host GIS framework's export interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Output
{
	/// <summary>Writes what a view draws into an image file.</summary>
	public interface IExport
	{
		string ExportFileName { get; set; }
		double Resolution { get; set; }
		/// <summary>The size of the image in pixels.</summary>
		IEnvelope PixelBounds { get; set; }
		/// <summary>Starts the image; the handle returned is what the view draws on.</summary>
		int StartExporting();
		void FinishExporting();
		void Cleanup();
	}
}
