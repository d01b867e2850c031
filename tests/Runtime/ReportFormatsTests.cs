/*
 * Tests ReportFormatDescriptions against fixed expectations: the two format lists, a name lookup
 * that ignores case, gives null for an unknown name and throws on null, and a default list that
 * falls back to pdf when empty.
 */
using System.Linq;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// The table of report formats and the default formats kept in the global properties.
	/// </summary>
	public class ReportFormatsTests
	{
		[Fact]
		public void FormatsTableGivesEachFormatWithItsStitchingAndNames()
		{
			// Sorted before comparing, so the order in which the table keeps its formats doesn't
			// matter.
			var all = ReportFormatDescriptions.SupportedFormats.Cast<FormatDescription>().Select(f => f.HtmlExtType).OrderBy(f => f);
			var stitched = ReportFormatDescriptions.SupportedFormatsForStitchReport.Cast<FormatDescription>().Select(f => f.HtmlExtType).OrderBy(f => f);

			Assert.Equal(new[] { "csv", "html", "pdf", "s.xlsx", "s.xml", "xlsx", "zip" }, all);
			// The stitched list lacks both simple formats, s.xlsx and s.xml.
			Assert.Equal(new[] { "csv", "html", "pdf", "xlsx", "zip" }, stitched);
			// Upper case still finds s.xlsx.
			FormatDescription simpleExcel = ReportFormatDescriptions.GetFormatByName("S.XLSX");
			Assert.Equal("Simple XLSX", simpleExcel.DisplayName);
			Assert.Equal(".s.xlsx", simpleExcel.FileExtenstion);
			Assert.Equal("Simple XLSX", simpleExcel.ToString());
			Assert.Null(ReportFormatDescriptions.GetFormatByName("docx"));
			Assert.Throws<BAException>(() => ReportFormatDescriptions.GetFormatByName(null));
		}

		[Fact]
		public void DefaultFormatsAreKeptInTheGlobalPropertiesAndArePdfWhenUnset()
		{
			object saved = BARegistryUtilities.GetGlobalProperty("DefaultReportFormats");
			try
			{
				// Stored joined with a pipe and split again on read.
				ReportFormatDescriptions.DefaultReportFormats = new[] { "xlsx", "csv" };
				Assert.Equal("xlsx|csv", BARegistryUtilities.GetGlobalProperty("DefaultReportFormats"));
				Assert.Equal(new[] { "xlsx", "csv" }, ReportFormatDescriptions.DefaultReportFormats);

				ReportFormatDescriptions.DefaultReportFormats = new string[0];
				// An empty list reads back as pdf alone.
				Assert.Equal(new[] { "pdf" }, ReportFormatDescriptions.DefaultReportFormats);
			}
			finally
			{
				// Puts back whatever was stored before, even when an assert fails.
				BARegistryUtilities.SetGlobalProperty("DefaultReportFormats", (string)saved);
			}
		}
	}
}
