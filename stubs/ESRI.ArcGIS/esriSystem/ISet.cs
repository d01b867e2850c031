// Stand-in for the host GIS framework's set interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public interface ISet
	{
	}
}
