// Stand-in for the host GIS framework's feature of a shapefile (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class FileFeature : FileRow, IFeature
	{
		internal FileFeature(object[] values)
			: base(values)
		{
		}
	}
}
