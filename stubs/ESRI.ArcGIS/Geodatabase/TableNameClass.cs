// Stand-in for the host GIS framework's table name (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
	public class TableNameClass : IDatasetName, IName
	{
		public string Name { get; set; }

		public IWorkspaceName WorkspaceName { get; set; }

		public string NameString { get; set; }

		/// <summary>Opens the table from its workspace.</summary>
		public object Open()
		{
			var workspace = (IFeatureWorkspace)((IName)WorkspaceName).Open();
			return workspace.OpenTable(Name);
		}
	}
}
