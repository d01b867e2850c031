// Stand-in for the host GIS framework's statistics results interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public interface IStatisticsResults
	{
	}
}
