// Stand-in for the product's native repository interfaces (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>The store of the product's projects and their reports.</summary>
	public interface IBARepository
	{
		IBAProject GetProject(string name);
	}
}
