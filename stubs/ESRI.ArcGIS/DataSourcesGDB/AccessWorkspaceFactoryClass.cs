// Stand-in for the host GIS framework's personal geodatabase workspace factory (stubs/ESRI.ArcGIS, see README): no
// Access database can be read here, so it opens nothing and says so.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
	public class AccessWorkspaceFactoryClass : IWorkspaceFactory
	{
		public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd)
		{
			throw new NotSupportedException("A personal (Access) geodatabase cannot be opened here (asked for " + ConnectionProperties.GetProperty("DATABASE") + ").");
		}

		public IWorkspace OpenFromFile(string fileName, int hWnd)
		{
			throw new NotSupportedException("A personal (Access) geodatabase cannot be opened here (asked for " + fileName + ").");
		}
	}
}
