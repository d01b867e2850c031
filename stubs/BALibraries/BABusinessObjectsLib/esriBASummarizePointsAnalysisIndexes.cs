// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	/// <summary>The groups of output fields of the summarize-points analysis.</summary>
	public enum esriBASummarizePointsAnalysisIndexes
	{
		esriBASUMMARIZEPOINTS_TA_SAL_POINTS = 0
	}
}
