// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IReportTableInfos : System.Collections.IEnumerable
	{
		int Count { get; }
		IReportTableInfo get_item(int index);
		IReportTableInfo this[int index] { get; }
		IReportTableInfo CreateItem();
		void Add(IReportTableInfo item);
	}
}
