namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Where a chart axis is drawn: on its usual side, on the opposite one, or not at all.
	/// </summary>
	public enum AxisPlacement
	{
		Default,
		Opposite,
		None,
	}
}
