// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>What the rows of a report table stand for: one area, the totals of a store, or the
	/// totals of the report. The folders spell the values two ways.</summary>
	public enum esriBAReportTableType
	{
		esriBAReportTableByArea = 0,
		esriBAReportTableTotalsForStore = 1,
		esriBAReportTableTotalsForReport = 2,
		esriBAReportTableNormal = esriBAReportTableByArea,
		esriBAReportTableMapTotal = esriBAReportTableTotalsForStore,
		esriBAReportTableReportTotal = esriBAReportTableTotalsForReport,
		BAReportTableTypeNSGLCommonDetail = esriBAReportTableByArea
	}
}
