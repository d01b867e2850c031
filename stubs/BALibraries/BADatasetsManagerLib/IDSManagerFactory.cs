// Stand-in for the product's native dataset-manager library (stubs/BALibraries, see README).
namespace BADatasetsManagerLib
{
	public interface IDSManagerFactory
	{
		IDSManager CreateDSManager(string Path);
	}
}
