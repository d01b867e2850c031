// Stand-in for the host GIS framework's display admin interface, second version (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Display
{
	public interface IDisplayAdmin2
	{
		bool UsesFilter { get; }
		bool RequiresBanding { get; }
		bool DoesBlending { get; }
	}
}
