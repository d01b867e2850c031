using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A row of a table; the height is in twips. A suppressed row is left out when it is empty.
	/// </summary>
	public class TableRow : ReportElement
	{
		internal List<TableCell> Cells = new List<TableCell>();

		public int Height { get; set; }

		public bool IsSuppressed { get; set; }

		/// <summary>
		/// The table the row belongs to, or null.
		/// </summary>
		public Table Table
		{
			get { return Parent as Table; }
		}

		public override ReportElement Clone()
		{
			var row = (TableRow)base.Clone();
			// The table that clones the row fills in the cells.
			row.Cells = new List<TableCell>();
			return row;
		}
	}
}
