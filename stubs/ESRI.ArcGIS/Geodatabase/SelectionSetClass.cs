// Stand-in for the host GIS framework's selection set (stubs/ESRI.ArcGIS, see README): object IDs of
// a table's rows; a search walks the selected rows that a filter keeps.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.DataSourcesFile;

namespace ESRI.ArcGIS.Geodatabase
{
	public class SelectionSetClass : ISelectionSet
	{
		private readonly ITable m_table;
		private readonly List<int> m_ids = new List<int>();

		public SelectionSetClass(ITable table)
		{
			m_table = table;
		}

		public int Count { get { return m_ids.Count; } }

		public IEnumIDs IDs { get { return new EnumIDs(m_ids.ToList()); } }

		public void Add(int OID)
		{
			if (!m_ids.Contains(OID))
				m_ids.Add(OID);
		}

		/// <summary>The selected rows that the filter keeps, in table order; a feature cursor too.</summary>
		public void Search(IQueryFilter pQueryFilter, bool Recycling, out ICursor ppCursor)
		{
			var selected = new HashSet<int>(m_ids);
			var rows = new List<IRow>();
			ICursor cursor = m_table.Search(pQueryFilter, Recycling);
			for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
				if (selected.Contains(row.OID))
					rows.Add(row);
			ppCursor = new FileCursor(m_table.Fields, rows.GetEnumerator());
		}

		private class EnumIDs : IEnumIDs
		{
			private readonly List<int> m_ids;
			private int m_next;

			internal EnumIDs(List<int> ids)
			{
				m_ids = ids;
			}

			public int Next()
			{
				return m_next < m_ids.Count ? m_ids[m_next++] : -1;
			}

			public void Reset()
			{
				m_next = 0;
			}
		}
	}
}
