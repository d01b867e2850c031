// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	/// <summary>The values that a data collection computed for features.</summary>
	public interface IDataCollectionCalcResults
	{
	}
}
