// Stand-in for the host GIS framework's geoprocessing environment (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPEnvironmentManagerClass : IGPEnvironmentManager
	{
		public IEnvelope Extent { get; set; }

		public string ScratchWorkspace { get; set; }
	}
}
