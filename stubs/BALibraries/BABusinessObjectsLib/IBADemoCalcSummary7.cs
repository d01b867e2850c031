// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	public interface IBADemoCalcSummary7 : IBADemoCalcSummary4
	{
		/// <summary>How the values of several areas are combined.</summary>
		int AggregationMethod { get; set; }
	}
}
