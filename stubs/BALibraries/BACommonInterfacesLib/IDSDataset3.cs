// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	public interface IDSDataset3
	{
		/// <summary>The version of the dataset's data.</summary>
		string Version { get; }
	}
}
