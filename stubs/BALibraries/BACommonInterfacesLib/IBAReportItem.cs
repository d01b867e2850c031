// Stand-in for the product's native repository interfaces (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>A report of the repository.</summary>
	public interface IBAReportItem
	{
		string Title { get; }
		/// <summary>The report's folder on disk.</summary>
		string ReportFolder { get; }
		/// <summary>The report's file.</summary>
		string ReportFilename { get; }
	}
}
