// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>Named string values of a dataset, layer or task.</summary>
	public interface IDSSimpleProperties
	{
		/// <summary>The value of the property, or "" when it is not set.</summary>
		string GetValueByName(string Name);
	}
}
