// Stand-in for the product's native dataset-manager library (stubs/BALibraries, see README).
namespace BADatasetsManagerLib
{
	public interface IDSDatasets
	{
		/// <summary>The dataset of the ID, or null when there is none.</summary>
		IDSDataset FindDatasetByID(string ID);
	}
}
