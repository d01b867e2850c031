// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
using System.Collections;

namespace BDSLib
{
	/// <summary>The variables (summarizations) of a BDS.</summary>
	public interface IBDSSummarizations : IEnumerable
	{
		int Count { get; }
		/// <summary>The summarization at a position (int) or of a name (string, any case).</summary>
		IBDSSummarization GetSum(object index);
		/// <summary>The position of the summarization of the name (any case), or -1.</summary>
		int FindSummarization(string name);
	}
}
