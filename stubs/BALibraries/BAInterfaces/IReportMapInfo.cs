// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>The map image of a template: the picture object that shows it, and whether it is made.</summary>
	public interface IReportMapInfo
	{
		string Name { get; set; }
		bool Insert { get; set; }
		IReportMapGroupInfo Group { get; }
	}
}
