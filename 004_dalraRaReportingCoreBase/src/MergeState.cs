namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// How a table cell takes part in merged cells. A cell covered by another cell's span is
	/// Dependent (also called Merged, MergedInner, MergedFrom or ContinueMerge).
	/// </summary>
	public enum MergeState
	{
		None = 0,
		/// <summary>
		/// The top left cell of a merged range; it spans the others.
		/// </summary>
		Owner = 1,
		Dependent = 2,
		Merged = 2,
		MergedInner = 2,
		MergedFrom = 2,
		ContinueMerge = 2,
	}
}
