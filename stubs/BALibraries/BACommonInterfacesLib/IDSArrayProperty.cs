// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>A named list of setting groups.</summary>
	public interface IDSArrayProperty
	{
		int Count { get; }
		IDSComplexProperty GetProperty(int index);
		/// <summary>The group of the name given, or null.</summary>
		IDSComplexProperty GetPropertyByName(string Name);
	}
}
