/*
 * A chart series owns a collection of points whose parent is the series. Cloning gives the copy
 * its own collection of cloned points.
 */
namespace dalraRa.ReportingCoreBase
{
	public class ChartSeries : ChartPointBase
	{
		private ChildCollection<ChartPoint> points;

		public ChartSeries()
		{
			points = new ChildCollection<ChartPoint>(this);
		}

		public ChildCollection<ChartPoint> Points
		{
			get { return points; }
		}

		public override ReportElement Clone()
		{
			ChartSeries series = (ChartSeries)base.Clone();
			if (Points != null)
			{
				// The copy gets a new collection parented to the copy and filled with a clone of
				// each point, so the two series never share point objects.
				series.points = new ChildCollection<ChartPoint>(series);
				foreach (ChartPoint point in Points)
				{
					series.Points.Add((ChartPoint)point.Clone());
				}
			}
			return series;
		}

		/// <summary>
		/// Falls back to a fixed placeholder when the series has no text, so the series still shows
		/// up in a list.
		/// </summary>
		public override string ToString()
		{
			if (!string.IsNullOrEmpty(Text))
			{
				return Text;
			}
			return "{Series}";
		}
	}
}
