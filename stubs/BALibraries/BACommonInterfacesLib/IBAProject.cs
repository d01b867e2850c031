// Stand-in for the product's native repository interfaces (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>A project of the repository.</summary>
	public interface IBAProject
	{
		/// <summary>The folder of the project's reports.</summary>
		IBAFolder ReportsFolder { get; }
	}
}
