using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A row of a table; the height is in twips. A suppressed row is left out when it is empty.
	/// </summary>
	public class TableRow : ReportElement
	{
		internal List<TableCell> Cells = new List<TableCell>();

		private int height;

		/// <summary>
		/// A row is at least as tall as the subtables its cells hold.
		/// </summary>
		public int Height
		{
			get
			{
				int result = height;
				foreach (var cell in Cells)
				{
					var subtable = cell.Content as SubtableObject;
					if (subtable != null && subtable.Subtable != null && cell.RowSpan == 1)
					{
						result = System.Math.Max(result, subtable.Subtable.Height);
					}
				}
				return result;
			}
			set { height = value; }
		}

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
