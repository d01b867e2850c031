using System;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Layout rules of older template versions, kept as a hex mask in report.xml.
	/// </summary>
	[Flags]
	public enum CompatibilityFlags
	{
		None = 0,
		/// <summary>
		/// The page header is printed on the first page even before a top-level details section.
		/// </summary>
		FirstPageHeader = 1,
		/// <summary>
		/// Section lines count toward the section height on the page.
		/// </summary>
		SectionLines = 2,
	}
}
