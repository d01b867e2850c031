namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The number of records of the current group.
	/// </summary>
	public class GroupCount : SpecialObject
	{
	}
}
