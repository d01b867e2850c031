/*
 * Adapts a ReportDataRow to DataRecord and answers every lookup from the row's own table by column
 * name only. The field's Table part is ignored, so a reference that names another table still
 * resolves against this row's columns.
 */
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	public class IndependentTableRow : DataRecord
	{
		private ReportDataRow row;

		public IndependentTableRow(ReportDataRow row)
		{
			this.row = row;
		}

		public override IEnumerable<ReportDataColumn> Columns
		{
			get { return row.Table.Columns; }
		}

		public override ReportDataColumn GetColumn(FieldReference field)
		{
			return row.Table.Columns[field.Name];
		}

		public override object GetValue(FieldReference field)
		{
			return row.GetValue(field.Name);
		}

		public override bool HasColumn(FieldReference field)
		{
			return row.Table.Columns.Contains(field.Name);
		}
	}
}
