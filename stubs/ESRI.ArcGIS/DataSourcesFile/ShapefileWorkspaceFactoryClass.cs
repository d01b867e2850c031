// Stand-in for the host GIS framework's shapefile workspace factory (stubs/ESRI.ArcGIS, see README):
// the workspace is a folder; its shapefiles are feature classes and its dBase files tables, read
// through NetTopologySuite.IO.Esri.Shapefile.
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory
	{
		/// <summary>Opens the folder that the DATABASE property names.</summary>
		public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd)
		{
			return OpenFromFile((string)ConnectionProperties.GetProperty("DATABASE"), hWnd);
		}

		public IWorkspace OpenFromFile(string fileName, int hWnd)
		{
			if (!Directory.Exists(fileName))
				throw new DirectoryNotFoundException("The shapefile workspace " + fileName + " does not exist.");
			return new ShapefileWorkspace(Path.GetFullPath(fileName));
		}
	}
}
