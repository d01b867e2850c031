// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>A named group of settings: values and further groups.</summary>
	public interface IDSComplexProperty
	{
		string Name { get; }
		IDSSimpleProperties SimpleProperties { get; }
		IDSComplexProperties ComplexProperties { get; }
	}
}
