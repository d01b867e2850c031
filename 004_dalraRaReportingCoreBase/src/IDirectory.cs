namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A file container that is a folder on disk.
	/// </summary>
	public interface IDirectory
	{
		string Directory
		{
			get;
		}
	}
}
