// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	public interface IBDSSummarization4 : IBDSSummarization
	{
	}
}
