// Stand-in for the host GIS framework's connection point enumerator interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Display
{
	public interface IEnumConnectionPoints
	{
	}
}
