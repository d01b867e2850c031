// Stand-in for the host GIS framework's workspace name interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Names a workspace: its path.</summary>
	public interface IWorkspaceName
	{
		string PathName { get; set; }
	}
}
