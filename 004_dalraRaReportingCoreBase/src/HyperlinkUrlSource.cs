namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Where a hyperlink takes its address from.
	/// </summary>
	public enum HyperlinkUrlSource
	{
		Local,
		Variable,
		Field,
	}
}
