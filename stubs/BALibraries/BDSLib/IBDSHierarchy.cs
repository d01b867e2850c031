// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	/// <summary>The geography levels of a BDS, from the finest.</summary>
	public interface IBDSHierarchy
	{
		string FileName { get; }
		int GeographyLevelCount { get; }
		IBDSGeographyLevel get_GeographyLevel(int index);
	}
}
