// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	public interface IDSArrayProperties
	{
		/// <summary>The list of the name given, or null.</summary>
		IDSArrayProperty GetPropertyByName(string Name);
	}
}
