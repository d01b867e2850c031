// Stand-in for the product's native repository interfaces (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>A folder of the repository.</summary>
	public interface IBAFolder : IBAFolderItem
	{
		/// <summary>The folder on disk.</summary>
		string Path { get; }
		/// <summary>The item of the name and type ("" for any type), or null.</summary>
		object GetItem(string name, string type);
		void DeleteItem(string name, string type);
	}
}
