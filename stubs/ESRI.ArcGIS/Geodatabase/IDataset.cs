// Stand-in for the host GIS framework's dataset interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A named dataset of a workspace: a table or a feature class.</summary>
	public interface IDataset
	{
		string Name { get; }
		IWorkspace Workspace { get; }
		/// <summary>The name object of the dataset (an IDatasetName; for a workspace, its IWorkspaceName).</summary>
		IName FullName { get; }
		/// <summary>Copies the dataset into the workspace under the name given.</summary>
		IDataset Copy(string copyName, IWorkspace copyWorkspace);
		void Delete();
	}
}
