// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	/// <summary>The variables (summarizations) of a BDS.</summary>
	public interface IBDSSummarizations
	{
		int Count { get; }
		/// <summary>The summarization at a position (int) or of a name (string, any case).</summary>
		IBDSSummarization GetSum(object index);
	}
}
