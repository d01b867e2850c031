// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IReportInfo2 : IReportInfo
	{
		/// <summary>True for a report stitched from several.</summary>
		bool Stitched { get; set; }
	}
}
