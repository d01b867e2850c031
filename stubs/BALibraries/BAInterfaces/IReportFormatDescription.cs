// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>An output format of reports.</summary>
	public interface IReportFormatDescription
	{
		string Description { get; }
		string DisplayName { get; }
		string FileExtenstion { get; }
		/// <summary>The name of the format for the renderer.</summary>
		string HtmlExtType { get; }
		bool SupportStitching { get; }
	}
}
