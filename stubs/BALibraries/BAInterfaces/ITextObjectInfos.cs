// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface ITextObjectInfos
	{
		int Count { get; }
		ITextObjectInfo this[int index] { get; }
	}
}
