// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	public interface IBDSReader2 : IBDSReader
	{
		/// <summary>True when the BDS holds segmentation data.</summary>
		bool IsSegDataAvailable { get; }
		/// <summary>The geography levels of the BDS; null when it has none.</summary>
		IBDSHierarchy Hierarchy { get; }
	}
}
