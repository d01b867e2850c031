// Stand-in for the host GIS framework's file geodatabase workspace factory (stubs/ESRI.ArcGIS, see README): no
// file geodatabase can be read here, so a .gdb folder opens as a folder workspace (its shapefiles and dBase
// tables, each table's metadata the XML file beside it), as the shapefile workspace factory opens a folder.
using ESRI.ArcGIS.DataSourcesFile;

namespace ESRI.ArcGIS.DataSourcesGDB
{
	public class FileGDBWorkspaceFactoryClass : ShapefileWorkspaceFactoryClass
	{
	}
}
