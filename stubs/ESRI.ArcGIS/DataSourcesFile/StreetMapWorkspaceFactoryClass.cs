// Stand-in for the host GIS framework's street map workspace factory (stubs/ESRI.ArcGIS, see README): no
// street map data can be read here, so it opens nothing and says so.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	public class StreetMapWorkspaceFactoryClass : IWorkspaceFactory
	{
		public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd)
		{
			throw new NotSupportedException("Street map data cannot be opened here (asked for " + ConnectionProperties.GetProperty("DATABASE") + ").");
		}

		public IWorkspace OpenFromFile(string fileName, int hWnd)
		{
			throw new NotSupportedException("Street map data cannot be opened here (asked for " + fileName + ").");
		}
	}
}
