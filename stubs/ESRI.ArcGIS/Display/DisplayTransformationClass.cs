// Stand-in for the host GIS framework's display transformation (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
	public class DisplayTransformationClass : IDisplayTransformation
	{
		public IEnvelope VisibleBounds { get; set; }
	}
}
