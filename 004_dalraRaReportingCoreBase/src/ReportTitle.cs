namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The report's title (ReportName of the data).
	/// </summary>
	public class ReportTitle : SpecialObject
	{
	}
}
