// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IReportBuilders
	{
		int Count { get; }
		IReportBuilder this[int idx] { get; }
		void Add(IReportBuilder builder);
		IReportBuilder CreateItem();
		void Remove(int idx);
		void RemoveAll();
	}
}
