// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using BDSLib;

namespace BABusinessObjectsLib
{
	public interface IBADemoCalcSummary4 : IBADemoCalcSummary3
	{
		/// <summary>Adds a weighted value of any type to the variable.</summary>
		void AddObjectValue(BDSSummarization summarization, object value, double weight);
	}
}
