// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>How batch reports are laid out in files.</summary>
	public enum esriBAReportFrameworkOutputType
	{
		INDIVIDUAL_REPORT_FILES = 0,
		SINGLE_REPORT_FILE = 1,
		STITCHED_REPORT_FILES_BY_REPORT_TYPE = 2,
		STITCHED_REPORT_FILES_BY_BOUNDARY = 3
	}
}
