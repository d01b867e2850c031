
namespace dalraRa.Common
{
	/// <summary>The registry hives that the product reads.</summary>
	public enum RegistryRoots
	{
		CurrentUser,
		LocalMachine,
		ClassRoot
	}
}
