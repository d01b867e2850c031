// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>A report of a report folder: its file, title and template.</summary>
	public interface IReportInfo
	{
		string FileName { get; set; }
		string Title { get; set; }
		string TemplateName { get; set; }
	}
}
