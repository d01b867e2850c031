// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	/// <summary>The values of the demographic variables for one area.</summary>
	public interface IBADemoCalcSummary
	{
		int SummarizationsCount { get; }
		string get_SummarizationName(int index);
	}
}
