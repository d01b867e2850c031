// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	/// <summary>The groups of output fields of the locator analysis.</summary>
	public enum esriBALocatorAnalysisIndexes
	{
		eLATOtherFieldsIndex = 0,
		eLATStoreFieldsIndex = 1,
		eLATPointFieldsIndex = 2
	}
}
