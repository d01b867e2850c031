using System;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A record of a query: a row of the query's table with the rows joined to it. A field with a
	/// table is read from that table's row; a field without one from the first row that has the
	/// column.
	/// </summary>
	internal class QueryRecord : DataRecord
	{
		private readonly ReportDataRow[] rows;

		public QueryRecord(ReportDataRow[] rows)
		{
			this.rows = rows;
		}

		public override IEnumerable<ReportDataColumn> Columns
		{
			get
			{
				var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (var row in rows)
				{
					if (row == null)
					{
						continue;
					}
					foreach (var column in row.Table.Columns)
					{
						if (names.Add(column.Name))
						{
							yield return column;
						}
					}
				}
			}
		}

		public override ReportDataColumn GetColumn(FieldReference field)
		{
			var row = FindRow(field);
			return row != null ? row.Table.Columns[field.Name] : null;
		}

		public override object GetValue(FieldReference field)
		{
			var row = FindRow(field);
			return row != null ? row.GetValue(field.Name) : null;
		}

		public override bool HasColumn(FieldReference field)
		{
			return FindRow(field) != null;
		}

		private ReportDataRow FindRow(FieldReference field)
		{
			if (field.IsEmpty)
			{
				return null;
			}
			foreach (var row in rows)
			{
				if (row == null || !row.Table.Columns.Contains(field.Name))
				{
					continue;
				}
				if (string.IsNullOrEmpty(field.Table) || StringComparer.OrdinalIgnoreCase.Equals(field.Table, row.Table.Name))
				{
					return row;
				}
			}
			return null;
		}
	}
}
