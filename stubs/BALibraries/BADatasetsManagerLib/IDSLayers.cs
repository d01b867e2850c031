// Stand-in for the product's native dataset-manager library (stubs/BALibraries, see README).
namespace BADatasetsManagerLib
{
	public interface IDSLayers
	{
		/// <summary>The layer of the ID, or null when there is none.</summary>
		IDSLayer FindLayerByID(string ID);
	}
}
