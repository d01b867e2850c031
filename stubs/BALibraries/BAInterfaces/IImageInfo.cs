// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>An image of a report: its file and the condition that hides it.</summary>
	public interface IImageInfo
	{
		string FileName { get; set; }
		string SuppressCondition { get; set; }
	}
}
