// Stand-in for the host GIS framework's SDC workspace factory (stubs/ESRI.ArcGIS, see README): no
// compressed (SDC) data can be read here, so it opens nothing and says so.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	public class SDCWorkspaceFactoryClass : IWorkspaceFactory
	{
		public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd)
		{
			throw new NotSupportedException("Compressed (SDC) data cannot be opened here (asked for " + ConnectionProperties.GetProperty("DATABASE") + ").");
		}

		public IWorkspace OpenFromFile(string fileName, int hWnd)
		{
			throw new NotSupportedException("Compressed (SDC) data cannot be opened here (asked for " + fileName + ").");
		}
	}
}
