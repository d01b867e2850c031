namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Horizontal alignment of cell text.
	/// </summary>
	public enum TextAlignment
	{
		Left,
		Right,
		Center,
		Justify,
	}
}
