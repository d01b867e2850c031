using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A named table of report data.
	/// </summary>
	public class ReportDataTable
	{
		public ReportDataTable(string name)
		{
			Name = name;
			Columns = new ReportDataColumnCollection(this);
			Rows = new List<ReportDataRow>();
		}

		public string Name { get; private set; }

		public ReportDataColumnCollection Columns { get; private set; }

		public IList<ReportDataRow> Rows { get; private set; }

		/// <summary>
		/// A row of this table, added to it by Store.
		/// </summary>
		public ReportDataRow NewRow()
		{
			return new ReportDataRow(this);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
