// Stand-in for the host GIS framework's SDE workspace factory (stubs/ESRI.ArcGIS, see README): no
// enterprise geodatabase can be read here, so it opens nothing and says so.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
	public class SdeWorkspaceFactoryClass : IWorkspaceFactory
	{
		public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd)
		{
			throw new NotSupportedException("An enterprise (SDE) geodatabase cannot be opened here (asked for " + ConnectionProperties.GetProperty("DATABASE") + ").");
		}

		public IWorkspace OpenFromFile(string fileName, int hWnd)
		{
			throw new NotSupportedException("An enterprise (SDE) geodatabase cannot be opened here (asked for " + fileName + ").");
		}
	}
}
