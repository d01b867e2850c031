// Stand-in for the host GIS framework's cursor over a file table (stubs/ESRI.ArcGIS, see README): a
// search cursor walks rows; an insert cursor adds rows to its table.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class FileCursor : ICursor, IFeatureCursor
	{
		private readonly IEnumerator<IRow> m_rows;
		private readonly IFields m_fields;
		private readonly DbfTable m_insertInto;
		private readonly bool m_buffering;
		private readonly List<object[]> m_pending = new List<object[]>();

		internal FileCursor(IFields fields, IEnumerator<IRow> rows)
		{
			m_fields = fields;
			m_rows = rows;
		}

		internal FileCursor(DbfTable insertInto, bool buffering)
		{
			m_insertInto = insertInto;
			m_fields = insertInto.Fields;
			m_buffering = buffering;
		}

		public IFields Fields { get { return m_fields; } }

		public int FindField(string Name)
		{
			return m_fields.FindField(Name);
		}

		/// <summary>Adds a row with the buffer's values (the values of the fields of the same names); returns its object ID.</summary>
		public object InsertRow(IRowBuffer buffer)
		{
			var row = m_insertInto.NewRow();
			for (int i = 1; i < m_fields.FieldCount; i++)
			{
				int from = buffer.Fields.FindField(m_fields.get_Field(i).Name);
				if (from >= 0)
					row.Values[i] = buffer.get_Value(from);
			}
			m_pending.Add(row.Values);
			int oid = m_insertInto.RowCount(null) + m_pending.Count - 1;
			if (!m_buffering)
				Flush();
			return oid;
		}

		public object InsertFeature(IFeatureBuffer buffer)
		{
			return InsertRow(buffer);
		}

		public void Flush()
		{
			if (m_insertInto != null && m_pending.Count > 0)
			{
				m_insertInto.Append(m_pending.ToList());
				m_pending.Clear();
			}
		}

		/// <summary>The next row; after the last the file is closed and null returned.</summary>
		public IRow NextRow()
		{
			if (m_rows != null && m_rows.MoveNext())
				return m_rows.Current;
			if (m_rows != null)
				m_rows.Dispose();
			return null;
		}

		public IFeature NextFeature()
		{
			return (IFeature)NextRow();
		}
	}
}
