// Stand-in for the host GIS framework's row of a file table (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class FileRow : IRow
	{
		/// <summary>The values in the order of the table's fields.</summary>
		internal readonly object[] Values;

		internal FileRow(object[] values)
		{
			Values = values;
		}
	}
}
