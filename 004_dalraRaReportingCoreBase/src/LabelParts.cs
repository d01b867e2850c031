using System;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// What a chart label or legend entry shows.
	/// </summary>
	[Flags]
	public enum LabelParts
	{
		None = 0,
		Label = 1,
		Value = 2,
		Percent = 4,
	}
}
