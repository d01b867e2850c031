// Stand-in for the host GIS framework's cursor over a file table (stubs/ESRI.ArcGIS, see README).
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class FileCursor : ICursor, IFeatureCursor
	{
		private readonly IEnumerator<IRow> m_rows;

		internal FileCursor(IEnumerator<IRow> rows)
		{
			m_rows = rows;
		}

		/// <summary>The next row; after the last the file is closed and null returned.</summary>
		public IRow NextRow()
		{
			if (m_rows.MoveNext())
				return m_rows.Current;
			m_rows.Dispose();
			return null;
		}

		public IFeature NextFeature()
		{
			return (IFeature)NextRow();
		}
	}
}
