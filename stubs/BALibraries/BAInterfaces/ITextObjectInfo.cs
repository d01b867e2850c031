// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>A text object of a template.</summary>
	public interface ITextObjectInfo
	{
		string Name { get; }
		string ProgName { get; }
		string Text { get; set; }
	}
}
