using System.Collections.Generic;
using System.Drawing;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A chart in a table cell: series of points bound to data fields, with title, legend and
	/// axes. Width and Height are in points.
	/// </summary>
	public class ChartObject : Content
	{
		public static readonly ReportProperty DataLabelsStyleProperty = Register("DataLabelsStyle", typeof(StyledElement));
		public static readonly ReportProperty ChartTitleProperty = Register("ChartTitle", typeof(Title));
		public static readonly ReportProperty LegendProperty = Register("Legend", typeof(ChartLegend));
		public static readonly ReportProperty XAxisProperty = Register("XAxis", typeof(ChartAxis));
		public static readonly ReportProperty YAxisProperty = Register("YAxis", typeof(ChartAxis));

		private static ReportProperty Register(string name, System.Type type)
		{
			return ReportProperty.Register(name, type, typeof(ChartObject), null, PropertyOptions.Child);
		}

		private ChildCollection<ChartSeries> series;

		public ChartObject()
		{
			series = new ChildCollection<ChartSeries>(this);
			DataLabelsStyle = new StyledElement();
			ChartTitle = new Title();
			Legend = new ChartLegend();
			XAxis = new ChartAxis();
			YAxis = new ChartAxis();
		}

		public override ContentType ContentType
		{
			get { return ContentType.Chart; }
		}

		public ChildCollection<ChartSeries> Series
		{
			get { return series; }
		}

		public ChartType Type { get; set; }

		public string Name { get; set; }

		public Color? BackColor { get; set; }

		public byte[] BackImage { get; set; }

		public bool BarBorders { get; set; }

		public bool ReverseOrder { get; set; }

		/// <summary>
		/// Series are made of the fields rather than of the records.
		/// </summary>
		public bool Transpose { get; set; }

		public bool View3D { get; set; }

		public string CustomPercentFormat { get; set; }

		public string CustomValueFormat { get; set; }

		public LabelParts DataLabels { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }

		/// <summary>
		/// The value axis value the bars start from.
		/// </summary>
		public double Origin { get; set; }

		public StyledElement DataLabelsStyle
		{
			get { return (StyledElement)GetValue(DataLabelsStyleProperty); }
			set { SetValue(DataLabelsStyleProperty, value); }
		}

		public Title ChartTitle
		{
			get { return (Title)GetValue(ChartTitleProperty); }
			set { SetValue(ChartTitleProperty, value); }
		}

		public ChartLegend Legend
		{
			get { return (ChartLegend)GetValue(LegendProperty); }
			set { SetValue(LegendProperty, value); }
		}

		public ChartAxis XAxis
		{
			get { return (ChartAxis)GetValue(XAxisProperty); }
			set { SetValue(XAxisProperty, value); }
		}

		public ChartAxis YAxis
		{
			get { return (ChartAxis)GetValue(YAxisProperty); }
			set { SetValue(YAxisProperty, value); }
		}

		/// <summary>
		/// The fields of the points and the caption fields, each once.
		/// </summary>
		public IEnumerable<FieldReference> GetUsedFields()
		{
			var fields = new List<FieldReference>();
			foreach (var s in series)
			{
				AddField(fields, s.CaptionField);
				foreach (var point in s.Points)
				{
					AddField(fields, point.Field);
					AddField(fields, point.CaptionField);
				}
			}
			return fields;
		}

		private static void AddField(List<FieldReference> fields, FieldReference field)
		{
			if (!field.IsEmpty && !fields.Contains(field))
			{
				fields.Add(field);
			}
		}

		/// <summary>
		/// A color in the style form; null for text that is no color.
		/// </summary>
		public static Color? ColorFromString(string s)
		{
			Color color;
			return Style.ColorFromString(s, out color) ? color : (Color?)null;
		}

		public static string ColorToString(Color? color)
		{
			return color.HasValue ? Style.ColorToString(color.Value) : null;
		}

		protected internal override IEnumerable<ReportElement> GetChildren()
		{
			foreach (var child in base.GetChildren())
			{
				yield return child;
			}
			foreach (var s in series)
			{
				yield return s;
				// ChartSeries keeps its points to itself, so they are listed here.
				foreach (var point in s.Points)
				{
					yield return point;
				}
			}
		}

		public override ReportElement Clone()
		{
			var chart = (ChartObject)base.Clone();
			chart.series = new ChildCollection<ChartSeries>(chart);
			chart.series.CloneFrom(series);
			return chart;
		}
	}
}
