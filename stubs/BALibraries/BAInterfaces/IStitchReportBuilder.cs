// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>Stitches the reports of several builders into one.</summary>
	public interface IStitchReportBuilder
	{
		IReportBuilders Reports { get; }
		string TemplateName { get; }
		void BuildReport(string folderPath, string reportFileName);
	}
}
