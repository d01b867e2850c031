// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>A variable of a template, with its text.</summary>
	public interface IReportVariableInfo
	{
		string Name { get; }
		string Text { get; set; }
	}
}
