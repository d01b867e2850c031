// Stand-in for the product's native repository interfaces (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>An item of a repository folder.</summary>
	public interface IBAFolderItem
	{
		string Name { get; set; }
	}
}
