// Stand-in for the product's native binary data store engine (stubs/BALibraries, see README): its
// workspace factory for folders of .bds files. No BDS engine is here, so it opens nothing and says so.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	public class BDSWorkspaceFactoryClass : IWorkspaceFactory
	{
		public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd)
		{
			throw new NotSupportedException("BDS data cannot be read here (asked for " + ConnectionProperties.GetProperty("DATABASE") + ").");
		}

		public IWorkspace OpenFromFile(string fileName, int hWnd)
		{
			throw new NotSupportedException("BDS data cannot be read here (asked for " + fileName + ").");
		}
	}
}
