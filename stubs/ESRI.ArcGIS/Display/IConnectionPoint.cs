// Stand-in for the host GIS framework's connection point interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Display
{
	public interface IConnectionPoint
	{
	}
}
