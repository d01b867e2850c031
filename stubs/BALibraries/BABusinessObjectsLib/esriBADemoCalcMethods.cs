// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	/// <summary>The methods that compute demographic values for an area.</summary>
	public enum esriBADemoCalcMethods
	{
		esriBADCMStdGeoLevelBasedAreas = 1,
		esriBADmecFileGDB = 2,
		esriBADCMWeightedCentroids = 3,
		StdGeoLevelMethod = esriBADCMStdGeoLevelBasedAreas
	}
}
