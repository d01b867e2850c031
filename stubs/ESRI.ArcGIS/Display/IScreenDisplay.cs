// Stand-in for the host GIS framework's screen display interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Display
{
	/// <summary>The display that a view draws on.</summary>
	public interface IScreenDisplay
	{
		IDisplayTransformation DisplayTransformation { get; }
	}
}
