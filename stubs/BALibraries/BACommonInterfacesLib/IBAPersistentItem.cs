// Stand-in for the product's native repository interfaces (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>An item of the repository that keeps metadata.</summary>
	public interface IBAPersistentItem
	{
		object Metadata { get; }
	}
}
