// Stand-in for the host GIS framework's array interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public interface IArray
	{
	}
}
