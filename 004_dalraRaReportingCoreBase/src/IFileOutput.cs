namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// An output that is a file on disk.
	/// </summary>
	public interface IFileOutput : IReportOutput
	{
		string Path
		{
			get;
		}
	}
}
