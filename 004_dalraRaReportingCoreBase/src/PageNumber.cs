namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The number of the page.
	/// </summary>
	public class PageNumber : SpecialObject
	{
	}
}
