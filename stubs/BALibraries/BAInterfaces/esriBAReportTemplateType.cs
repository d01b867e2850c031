// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>The kind of a report template. The folders spell the kinds two ways.</summary>
	public enum esriBAReportTemplateType
	{
		esriBADemographicsReportTemplate = 0,
		esriBACustomReportTemplate = 1,
		esriBABusinessTemplate = 2,
		esriBAReportTemplateICAMetadataDriven = 3,
		esriBAReportTemplatePAMMetadataDriven = 4,
		esriBAReportTemplateSegmentationMetadataDriven = 5,
		esriBAReportTemplateStandardMetadataDriven = esriBADemographicsReportTemplate,
		esriBAReportTemplateCustomMetadataDriven = esriBACustomReportTemplate,
		esriBAReportTemplateBusinessMetadataDriven = esriBABusinessTemplate
	}
}
