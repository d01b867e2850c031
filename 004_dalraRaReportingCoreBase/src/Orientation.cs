namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Direction in which a table repeats its dynamic part.
	/// </summary>
	public enum Orientation
	{
		Horizontal,
		Vertical,
	}
}
