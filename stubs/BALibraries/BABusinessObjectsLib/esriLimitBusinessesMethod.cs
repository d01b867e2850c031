// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	/// <summary>Which points the locator analysis keeps for a store.</summary>
	public enum esriLimitBusinessesMethod
	{
		esriLBLimitNone = 0,
		esriLBLimitNearest = 1,
		esriLBLimitClosest = 2,
		esriLBLimitSelectedOnly = 3
	}
}
