// Stand-in for the host GIS framework's display interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Display
{
	public interface IDisplay
	{
	}
}
