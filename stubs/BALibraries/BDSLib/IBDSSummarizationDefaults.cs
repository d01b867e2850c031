// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	public interface IBDSSummarizationDefaults
	{
		int DefaultDecimalPlaces { get; set; }
	}
}
