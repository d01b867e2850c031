// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>Named string values of a dataset, layer, task or property.</summary>
	public interface IDSSimpleProperties
	{
		int Count { get; }
		string get_PropertyName(int index);
		string get_PropertyValue(int index);
		/// <summary>The value of the property, or "" when it is not set.</summary>
		string GetValueByName(string Name);
	}
}
