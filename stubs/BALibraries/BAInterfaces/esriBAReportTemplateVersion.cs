// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public enum esriBAReportTemplateVersion
	{
		esriBATemplateVersion1 = 1,
		esriBATemplateVersion2 = 2,
		esriBATemplateVersion3 = 3
	}
}
