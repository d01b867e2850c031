namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// An object that refers to data tables by name; setting Tables renames them in place.
	/// </summary>
	public interface IReferenceTables
	{
		string[] Tables { get; set; }
	}
}
