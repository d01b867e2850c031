// Stand-in for the host GIS framework's file geodatabase workspace factory (stubs/ESRI.ArcGIS, see README): no
// file geodatabase can be read here, so it opens nothing and says so.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
	public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory
	{
		public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd)
		{
			throw new NotSupportedException("A file geodatabase cannot be opened here (asked for " + ConnectionProperties.GetProperty("DATABASE") + ").");
		}

		public IWorkspace OpenFromFile(string fileName, int hWnd)
		{
			throw new NotSupportedException("A file geodatabase cannot be opened here (asked for " + fileName + ").");
		}
	}
}
