namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Side of the chart the legend is placed on.
	/// </summary>
	public enum LegendPlacement
	{
		Right,
		Left,
		Top,
		Bottom,
		None,
	}
}
