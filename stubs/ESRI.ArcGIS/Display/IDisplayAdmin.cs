// Stand-in for the host GIS framework's display admin interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Display
{
	public interface IDisplayAdmin
	{
		bool UsesFilter { get; }
	}
}
