using System;
using System.Collections;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The columns of a report data table, in order, found by name ignoring case.
	/// </summary>
	public class ReportDataColumnCollection : IEnumerable<ReportDataColumn>
	{
		private readonly ReportDataTable table;
		private readonly List<ReportDataColumn> columns = new List<ReportDataColumn>();
		private readonly Dictionary<string, int> indexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		internal ReportDataColumnCollection(ReportDataTable table)
		{
			this.table = table;
		}

		public int Count
		{
			get { return columns.Count; }
		}

		public ReportDataColumn this[int index]
		{
			get { return columns[index]; }
		}

		/// <summary>
		/// The column of the name, or null.
		/// </summary>
		public ReportDataColumn this[string name]
		{
			get
			{
				int index;
				return indexes.TryGetValue(name, out index) ? columns[index] : null;
			}
		}

		public bool Contains(string name)
		{
			return indexes.ContainsKey(name);
		}

		public int IndexOf(string name)
		{
			int index;
			return indexes.TryGetValue(name, out index) ? index : -1;
		}

		/// <summary>
		/// Adds a column; a name already present throws ArgumentException.
		/// </summary>
		public ReportDataColumn AddNew(string name, DataType type)
		{
			if (indexes.ContainsKey(name))
			{
				throw new ArgumentException("The table " + table.Name + " already has a column " + name);
			}
			var column = new ReportDataColumn(table, name, type);
			indexes.Add(name, columns.Count);
			columns.Add(column);
			return column;
		}

		public IEnumerator<ReportDataColumn> GetEnumerator()
		{
			return columns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
