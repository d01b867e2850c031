// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	public interface IBADatasetInfo
	{
		/// <summary>The dataset whose scripts evaluate the calculated variables.</summary>
		string ActiveDatasetID { get; set; }
	}
}
