// Stand-in for the product's native dataset-manager library (stubs/BALibraries, see README).
namespace BADatasetsManagerLib
{
	/// <summary>The catalogue of the installed datasets.</summary>
	public interface IDSManager
	{
		IDSDatasets Datasets { get; }
	}
}
