// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IReportBuilder2 : IReportBuilder
	{
		void AddSubReport(IReportBuilder subReportBuilder);
	}
}
