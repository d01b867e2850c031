/*
 * Holds a chart legend's display settings; the constructor sets the defaults: placement on the
 * right, label-only text, a border and a placement offset of 10.
 */
namespace dalraRa.ReportingCoreBase
{
	public class ChartLegend : StyledElement
	{
		public ChartLegend()
		{
			LegendPlacement = LegendPlacement.Right;
			LabelParts = LabelParts.Label;
			HasBorder = true;
			PlacementOffset = 10;
		}

		public bool HasBorder
		{
			get;
			set;
		}

		public LabelParts LabelParts
		{
			get;
			set;
		}

		public LegendPlacement LegendPlacement
		{
			get;
			set;
		}

		public int PlacementOffset
		{
			get;
			set;
		}
	}
}
