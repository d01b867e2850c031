using System.Drawing;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A cell of a table. A merged cell spans ColumnSpan columns and RowSpan rows; the cells it
	/// covers stay in the grid with their MergeOwner set.
	/// </summary>
	public class TableCell : StyledElement
	{
		public static readonly ReportProperty AlignProperty = ReportProperty.Register("Align", typeof(TextAlignment), typeof(TableCell), TextAlignment.Left, PropertyOptions.Inherits);
		public static readonly ReportProperty VAlignProperty = ReportProperty.Register("VAlign", typeof(VerticalAlignment), typeof(TableCell), VerticalAlignment.Top, PropertyOptions.Inherits);
		public static readonly ReportProperty ContentProperty = ReportProperty.Register("Content", typeof(Content), typeof(TableCell), null, PropertyOptions.Child);

		public const string DefaultFontFamily = "Arial";
		public const float DefaultFontSize = 10f;

		public TableCell()
		{
			ColumnSpan = 1;
			RowSpan = 1;
		}

		public TextAlignment Align
		{
			get { return (TextAlignment)GetValue(AlignProperty); }
			set { SetValue(AlignProperty, value); }
		}

		public VerticalAlignment VAlign
		{
			get { return (VerticalAlignment)GetValue(VAlignProperty); }
			set { SetValue(VAlignProperty, value); }
		}

		/// <summary>
		/// Left padding in twips.
		/// </summary>
		public int Indent { get; set; }

		public string Name { get; set; }

		public string RowHeader { get; set; }

		public string ColumnHeader { get; set; }

		/// <summary>
		/// Css text of a style applied over the cell's own style.
		/// </summary>
		public string OverrideStyle { get; set; }

		/// <summary>
		/// The cell is left out of the output when it has no value.
		/// </summary>
		public bool AutoSuppress { get; set; }

		public Content Content
		{
			get { return (Content)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public int ColumnSpan { get; internal set; }

		public int RowSpan { get; internal set; }

		/// <summary>
		/// The cell whose span covers this one, or null.
		/// </summary>
		public TableCell MergeOwner { get; internal set; }

		public int ColumnIndex { get; internal set; }

		public int RowIndex { get; internal set; }

		public Table Table
		{
			get { return Parent as Table; }
		}

		/// <summary>
		/// Width and height in twips, over all columns and rows the cell spans.
		/// </summary>
		public Size Size
		{
			get
			{
				var table = Table;
				if (table == null)
				{
					return Size.Empty;
				}
				int width = 0, height = 0;
				for (int c = ColumnIndex; c < ColumnIndex + ColumnSpan && c < table.ColumnCount; c++)
				{
					width += table.Columns[c].Width;
				}
				for (int r = RowIndex; r < RowIndex + RowSpan && r < table.RowCount; r++)
				{
					height += table.Rows[r].Height;
				}
				return new Size(width, height);
			}
		}

		/// <summary>
		/// The effective background; transparent when none is set.
		/// </summary>
		public Color BackColor
		{
			get { return (Color?)GetValue(BackColorProperty) ?? Color.Transparent; }
			set { SetValue(BackColorProperty, value); }
		}

		public Color ForeColor
		{
			get { return (Color?)GetValue(ForeColorProperty) ?? Color.Black; }
			set { SetValue(ForeColorProperty, value); }
		}

		public string FontFamily
		{
			get { return (string)GetValue(FontFamilyProperty) ?? DefaultFontFamily; }
			set { SetValue(FontFamilyProperty, value); }
		}

		public float FontSize
		{
			get { return (float?)GetValue(FontSizeProperty) ?? DefaultFontSize; }
			set { SetValue(FontSizeProperty, value); }
		}

		/// <summary>
		/// Border widths in twips; none when unset.
		/// </summary>
		public Thick Border
		{
			get { return (Thick?)GetValue(BorderProperty) ?? new Thick(0); }
			set { SetValue(BorderProperty, value); }
		}
	}
}
