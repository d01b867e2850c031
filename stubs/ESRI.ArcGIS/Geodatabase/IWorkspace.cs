// Stand-in for the host GIS framework's workspace interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IWorkspace
	{
	}
}
