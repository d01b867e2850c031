namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The report's subtitle (ReportTitle of the data).
	/// </summary>
	public class ReportSubtitle : SpecialObject
	{
	}
}
