// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using BDSLib;

namespace BABusinessObjectsLib
{
	public interface IBADemoCalcSummary3 : IBADemoCalcSummary
	{
		/// <summary>The value of the variable of the name given (a calculated variable is evaluated).</summary>
		object get_ValueAsObject(string name);
		/// <summary>Adds a weighted number to the variable.</summary>
		void AddValue(BDSSummarization summarization, double value, double weight);
	}
}
