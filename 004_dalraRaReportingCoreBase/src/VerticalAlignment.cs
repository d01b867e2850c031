namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Vertical alignment of cell content.
	/// </summary>
	public enum VerticalAlignment
	{
		Top,
		Center,
		Bottom,
		Stretch,
	}
}
