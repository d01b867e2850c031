// Stand-in for the host GIS framework's geoprocessing environment interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>The settings that tools run with.</summary>
	public interface IGPEnvironmentManager
	{
		/// <summary>The extent that the tools work in; null for all data.</summary>
		IEnvelope Extent { get; set; }
		string ScratchWorkspace { get; set; }
	}
}
