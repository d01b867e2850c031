namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Which value a field shows when it stands for several data records.
	/// </summary>
	public enum SummaryType
	{
		First,
		Sum,
		Last,
	}
}
