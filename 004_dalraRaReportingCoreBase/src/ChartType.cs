namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The kind of a chart, written by name in report.xml.
	/// </summary>
	public enum ChartType
	{
		Column,
		Bar,
		Line,
		Area,
		Pie,
		Doughnut,
		StackedColumn,
		StackedBar,
		Point,
	}
}
