// Stand-in for the host GIS framework's workspace name (stubs/ESRI.ArcGIS, see README): a folder's
// path; opening it opens the folder workspace.
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
	public class WorkspaceNameClass : IWorkspaceName, IName
	{
		public string PathName { get; set; }

		public string NameString { get; set; }

		public object Open()
		{
			return new ShapefileWorkspaceFactoryClass().OpenFromFile(PathName, 0);
		}
	}
}
