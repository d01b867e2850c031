// Stand-in for the host GIS framework's workspace factory interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Opens workspaces of one kind.</summary>
	public interface IWorkspaceFactory
	{
		/// <summary>Opens the workspace that the connection properties name (DATABASE: its path).</summary>
		IWorkspace Open(IPropertySet ConnectionProperties, int hWnd);
		IWorkspace OpenFromFile(string fileName, int hWnd);
	}
}
