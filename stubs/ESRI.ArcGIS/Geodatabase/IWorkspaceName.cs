// Stand-in for the host GIS framework's workspace name interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IWorkspaceName
	{
	}
}
