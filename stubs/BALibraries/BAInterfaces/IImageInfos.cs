// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IImageInfos : System.Collections.IEnumerable
	{
		int Count { get; }
		IImageInfo get_item(int index);
		IImageInfo this[int index] { get; }
		IImageInfo CreateItem();
		void Add(IImageInfo item);
	}
}
