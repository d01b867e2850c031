// Stand-in for the host GIS framework's screen display (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Display
{
	public class ScreenDisplayClass : IScreenDisplay
	{
		private readonly DisplayTransformationClass m_transformation = new DisplayTransformationClass();

		public IDisplayTransformation DisplayTransformation { get { return m_transformation; } }
	}
}
