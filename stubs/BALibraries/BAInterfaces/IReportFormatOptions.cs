// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;

namespace BAInterfaces
{
	/// <summary>The output formats of a builder.</summary>
	public interface IReportFormatOptions
	{
		IReportFormatDescription GetFormatDescription(string sFormatName);
		IStringArray GetSupportedFormatNames();
		IStringArray ReportFormats { get; set; }
	}
}
