// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	/// <summary>A geography level of a BDS: the file of its areas.</summary>
	public interface IBDSGeographyLevel
	{
		string FileName { get; }
	}
}
