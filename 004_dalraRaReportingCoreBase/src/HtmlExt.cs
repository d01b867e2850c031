namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Base of the reader and writer of the HTMLext template format (report.xml).
	/// </summary>
	public abstract class HtmlExt
	{
	}
}
