// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	public interface IBASuppressedDataInfo
	{
		/// <summary>True when the value of the variable is withheld in the data.</summary>
		bool get_ContainsSuppressedData(string name);
	}
}
