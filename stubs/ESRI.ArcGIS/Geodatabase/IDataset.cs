// Stand-in for the host GIS framework's dataset interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A named dataset of a workspace: a table or a feature class.</summary>
	public interface IDataset
	{
		string Name { get; }
		IWorkspace Workspace { get; }
	}
}
