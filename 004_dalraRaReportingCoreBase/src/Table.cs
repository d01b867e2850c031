using System;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A grid of cells with column widths and row heights in twips; cells may be merged. A
	/// multi-ring table has FixedColumnCount columns followed by RingCount groups of
	/// DynamicColumnCount columns, one group per data record.
	/// </summary>
	public class Table : StyledElement
	{
		public static readonly ReportProperty OrientationProperty = ReportProperty.Register("Orientation", typeof(Orientation), typeof(Table), Orientation.Horizontal);

		private ChildCollection<TableColumn> columns;
		private ChildCollection<TableRow> rows;
		private int ringCount = 1;

		public Table()
		{
			columns = new ChildCollection<TableColumn>(this);
			rows = new ChildCollection<TableRow>(this);
			DynamicColumnCount = 1;
		}

		public IList<TableColumn> Columns
		{
			get { return columns; }
		}

		public IList<TableRow> Rows
		{
			get { return rows; }
		}

		public TableCell this[int column, int row]
		{
			get { return rows[row].Cells[column]; }
		}

		public int ColumnCount
		{
			get { return columns.Count; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				while (columns.Count > value)
				{
					int index = columns.Count - 1;
					foreach (var row in rows)
					{
						Unmerge(row.Cells[index]);
					}
					foreach (var row in rows)
					{
						RemoveCell(row, index);
					}
					columns.RemoveAt(index);
				}
				while (columns.Count < value)
				{
					columns.Add(new TableColumn());
					for (int i = 0; i < rows.Count; i++)
					{
						AddCell(rows[i], i);
					}
				}
			}
		}

		public int RowCount
		{
			get { return rows.Count; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				while (rows.Count > value)
				{
					var row = rows[rows.Count - 1];
					foreach (var cell in row.Cells.ToArray())
					{
						Unmerge(cell);
					}
					for (int i = row.Cells.Count - 1; i >= 0; i--)
					{
						RemoveCell(row, i);
					}
					rows.RemoveAt(rows.Count - 1);
				}
				while (rows.Count < value)
				{
					var row = new TableRow();
					rows.Add(row);
					for (int i = 0; i < columns.Count; i++)
					{
						AddCell(row, rows.Count - 1);
					}
				}
			}
		}

		public int Left { get; set; }

		public int Top { get; set; }

		public TableType Type { get; set; }

		public int FixedColumnCount { get; set; }

		public int DynamicColumnCount { get; set; }

		/// <summary>
		/// The number of dynamic column groups; setting it sizes the table to FixedColumnCount +
		/// DynamicColumnCount * RingCount columns.
		/// </summary>
		public int RingCount
		{
			get { return ringCount; }
			set
			{
				ringCount = value;
				ColumnCount = FixedColumnCount + DynamicColumnCount * value;
			}
		}

		public bool AutoSizeRows { get; set; }

		/// <summary>
		/// Css text of the style of every second data row.
		/// </summary>
		public string AlternatingStyle { get; set; }

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// The section the table belongs to, also through subtables; null when it has none.
		/// </summary>
		public Section Section
		{
			get { return FindAncestor<Section>(); }
		}

		public int Width
		{
			get
			{
				int width = 0;
				foreach (var column in columns)
				{
					width += column.Width;
				}
				return width;
			}
		}

		public int Height
		{
			get
			{
				int height = 0;
				foreach (var row in rows)
				{
					height += row.Height;
				}
				return height;
			}
		}

		public MergeState GetMergeState(int column, int row)
		{
			if (row < 0 || row >= rows.Count || column < 0 || column >= columns.Count)
			{
				return MergeState.None;
			}
			var cell = this[column, row];
			if (cell.MergeOwner != null)
			{
				return MergeState.Dependent;
			}
			return cell.ColumnSpan > 1 || cell.RowSpan > 1 ? MergeState.Owner : MergeState.None;
		}

		/// <summary>
		/// Makes the cell at (column, row) span the given numbers of columns and rows, cut at the
		/// table's edges; earlier merges that overlap the range are undone.
		/// </summary>
		public void MergeCells(int column, int row, int columnSpan, int rowSpan)
		{
			var owner = this[column, row];
			Unmerge(owner);
			columnSpan = Math.Max(1, Math.Min(columnSpan, columns.Count - column));
			rowSpan = Math.Max(1, Math.Min(rowSpan, rows.Count - row));
			for (int r = row; r < row + rowSpan; r++)
			{
				for (int c = column; c < column + columnSpan; c++)
				{
					var cell = this[c, r];
					if (cell != owner)
					{
						Unmerge(cell);
						cell.MergeOwner = owner;
					}
				}
			}
			owner.ColumnSpan = columnSpan;
			owner.RowSpan = rowSpan;
		}

		/// <summary>
		/// Undoes the merge the cell belongs to, as owner or as covered cell.
		/// </summary>
		public void Unmerge(TableCell cell)
		{
			var owner = cell.MergeOwner ?? cell;
			int column = owner.ColumnIndex, row = owner.RowIndex;
			for (int r = row; r < row + owner.RowSpan && r < rows.Count; r++)
			{
				for (int c = column; c < column + owner.ColumnSpan && c < columns.Count; c++)
				{
					this[c, r].MergeOwner = null;
				}
			}
			owner.ColumnSpan = 1;
			owner.RowSpan = 1;
		}

		private void AddCell(TableRow row, int rowIndex)
		{
			var cell = new TableCell();
			cell.ColumnIndex = row.Cells.Count;
			cell.RowIndex = rowIndex;
			cell.Parent = this;
			row.Cells.Add(cell);
		}

		private static void RemoveCell(TableRow row, int index)
		{
			row.Cells[index].Parent = null;
			row.Cells.RemoveAt(index);
		}

		protected internal override IEnumerable<ReportElement> GetChildren()
		{
			foreach (var child in base.GetChildren())
			{
				yield return child;
			}
			foreach (var column in columns)
			{
				yield return column;
			}
			foreach (var row in rows)
			{
				yield return row;
				foreach (var cell in row.Cells)
				{
					yield return cell;
				}
			}
		}

		public override ReportElement Clone()
		{
			var table = (Table)base.Clone();
			table.columns = new ChildCollection<TableColumn>(table);
			table.columns.CloneFrom(columns);
			table.rows = new ChildCollection<TableRow>(table);
			table.rows.CloneFrom(rows);
			for (int r = 0; r < rows.Count; r++)
			{
				foreach (var cell in rows[r].Cells)
				{
					var copy = (TableCell)cell.Clone();
					copy.Parent = table;
					table.rows[r].Cells.Add(copy);
				}
			}
			foreach (var row in table.rows)
			{
				foreach (var cell in row.Cells)
				{
					if (cell.MergeOwner != null)
					{
						cell.MergeOwner = table[cell.MergeOwner.ColumnIndex, cell.MergeOwner.RowIndex];
					}
				}
			}
			return table;
		}
	}
}
