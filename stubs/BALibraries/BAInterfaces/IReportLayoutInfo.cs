// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>A layout file of a template.</summary>
	public interface IReportLayoutInfo
	{
		string FileName { get; }
	}
}
