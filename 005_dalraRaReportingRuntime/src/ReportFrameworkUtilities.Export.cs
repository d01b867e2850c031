using System;

namespace dalraRa.ReportingRuntime
{
	public partial class ReportFrameworkUtilities
	{
		/// <summary>
		/// Exports a report file of the legacy report engine (.rpt) into the format of the export
		/// slot (see IndexToFormat). That engine is not part of this code base, so the export fails.
		/// </summary>
		public static void ExportReport(string reportFilePath, string exportPath, int exportFormatIndex, IntPtr hWnd, string macrosString, string macroFunctionName, string outputFileName, bool openReport)
		{
			throw new NotSupportedException("The legacy report engine that exports " + reportFilePath + " is not available.");
		}
	}
}
