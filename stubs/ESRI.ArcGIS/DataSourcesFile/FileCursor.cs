// Stand-in for the host GIS framework's cursor over a file table (stubs/ESRI.ArcGIS, see README).
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class FileCursor : ICursor, IFeatureCursor
	{
		private readonly IEnumerator<IRow> m_rows;

		private readonly IFields m_fields;

		internal FileCursor(IFields fields, IEnumerator<IRow> rows)
		{
			m_fields = fields;
			m_rows = rows;
		}

		public IFields Fields { get { return m_fields; } }

		public int FindField(string Name)
		{
			return m_fields.FindField(Name);
		}

		public object InsertRow(IRowBuffer buffer)
		{
			throw new System.NotImplementedException("Writing file tables comes with the report builders.");
		}

		public void Flush()
		{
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
