// Stand-in for the host GIS framework's display transformation (stubs/ESRI.ArcGIS, see README): the
// visible bounds, and the raster resample ratio (kept; the stand-in draws no rasters).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
	public class DisplayTransformationClass : IDisplayTransformation, IOutputRasterSettings
	{
		public DisplayTransformationClass()
		{
			ResampleRatio = 1;
		}

		public IEnvelope VisibleBounds { get; set; }

		public int ResampleRatio { get; set; }
	}
}
