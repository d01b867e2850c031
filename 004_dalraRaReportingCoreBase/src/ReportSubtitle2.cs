namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The report's second subtitle (ReportTitle2 of the data).
	/// </summary>
	public class ReportSubtitle2 : SpecialObject
	{
	}
}
