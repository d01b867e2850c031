// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>What a template is: its kind, version and title.</summary>
	public interface IReportTemplateInfo
	{
		esriBAReportTemplateType Type { get; set; }
		esriBAReportTemplateVersion Version { get; set; }
		string Title { get; set; }
		/// <summary>True when the template needs segmentation data.</summary>
		bool SegDataSensitive { get; set; }
	}
}
