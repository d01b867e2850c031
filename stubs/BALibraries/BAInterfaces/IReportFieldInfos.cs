// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IReportFieldInfos : System.Collections.IEnumerable
	{
		int Count { get; }
		IReportFieldInfo get_item(int index);
		IReportFieldInfo this[int index] { get; }
		IReportFieldInfo CreateItem();
		void Add(IReportFieldInfo item);
	}
}
