// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	public interface IDSComplexProperties
	{
		/// <summary>The group of the name given, or null.</summary>
		IDSComplexProperty GetPropertyByName(string Name);
	}
}
