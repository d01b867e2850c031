// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IBoundaryInfoCollection
	{
		int Count { get; }
		void Add(IBoundaryInfo pVal);
		IBoundaryInfo GetItem(int idx);
		void Remove(int idx);
		void RemoveAll();
	}
}
