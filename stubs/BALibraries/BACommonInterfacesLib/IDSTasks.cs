// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	public interface IDSTasks
	{
		/// <summary>The task of the ID, or null when there is none.</summary>
		IDSTask FindTaskByID(string ID);
	}
}
