/*
 * Abstract view of one data row: it exposes the row's columns and looks up a column, a value or a
 * column's presence by field reference.
 */
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	public abstract class DataRecord
	{
		public abstract IEnumerable<ReportDataColumn> Columns
		{
			get;
		}

		public abstract ReportDataColumn GetColumn(FieldReference field);
		public abstract object GetValue(FieldReference field);
		public abstract bool HasColumn(FieldReference field);
	}
}
