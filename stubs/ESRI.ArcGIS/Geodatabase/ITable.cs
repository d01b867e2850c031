// Stand-in for the host GIS framework's table interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface ITable
	{
	}
}
