// Stand-in for the host GIS framework's dataset name interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Names a dataset that may not exist yet: its name and its workspace.</summary>
	public interface IDatasetName
	{
		string Name { get; set; }
		IWorkspaceName WorkspaceName { get; set; }
	}
}
