
using System;
using System.Collections.Generic;

namespace dalraRa.BAOClient
{
	/// <summary>The online report service.</summary>
	public static class GeoenrichmentReports
	{
		public static IEnumerable<ReportTemplateInfo> GetReportTemplates() { throw new NotImplementedException("Online reports come with their issue."); }

		/// <summary>Makes the report of the template for the boundaries into the file.</summary>
		public static void CreateReport(Boundaries boundaries, ReportTemplateInfo template, string format, string subtitle2, string style, string fileName) { throw new NotImplementedException("Online reports come with their issue."); }
	}
}
