// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	/// <summary>The names that an analysis gave to the fields it copied.</summary>
	public interface INewNames
	{
		string[] NewTradeAreaNames { get; }
		string[] NewBDSNames { get; }
	}
}
