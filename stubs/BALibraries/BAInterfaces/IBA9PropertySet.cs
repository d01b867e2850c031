// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>Named settings of the product.</summary>
	public interface IBA9PropertySet
	{
		object GetProperty(string name);
		void SetProperty(string name, object value);
	}
}
