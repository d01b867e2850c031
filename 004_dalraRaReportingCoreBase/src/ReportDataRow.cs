using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A row of a report data table. A new row (ReportDataTable.NewRow) joins the table when it is
	/// stored; values can be set before and after.
	/// </summary>
	public class ReportDataRow
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);

		internal ReportDataRow(ReportDataTable table)
		{
			Table = table;
		}

		public ReportDataTable Table { get; private set; }

		public bool IsStored { get; private set; }

		/// <summary>
		/// The value of the column, or null when the row has none.
		/// </summary>
		public object GetValue(string column)
		{
			object value;
			return values.TryGetValue(column, out value) ? value : null;
		}

		public void SetValue(string column, object value)
		{
			values[column] = value;
		}

		/// <summary>
		/// Adds the row to its table, once.
		/// </summary>
		public void Store()
		{
			if (!IsStored)
			{
				IsStored = true;
				Table.Rows.Add(this);
			}
		}
	}
}
