// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>Which boundaries a report summarizes: each feature, the whole layer, or both. The
	/// folders spell the three values several ways; names that mean the same share a value.</summary>
	public enum esriBAReportSummarizationOptions
	{
		esriBAReportSummarizationNone = 0,
		esriBAReportSummarizationAll = 1,
		esriBAReportSummarizationEach = 2,
		esriBABySpatialJoin = 3,
		esriBAReportSummarizationOptionsIndividualFeatures = esriBAReportSummarizationNone,
		esriBAReportSummarizationOptionsWholeLayer = esriBAReportSummarizationAll,
		esriBAReportSummarizationOptionsIndividualFeaturesAndWholeLayer = esriBAReportSummarizationEach,
		esriSummarizeEachFeature = esriBAReportSummarizationNone,
		esriSummarizeLayer = esriBAReportSummarizationAll,
		esriSummarizeEachFeatureAndSummarizeLayer = esriBAReportSummarizationEach
	}
}
