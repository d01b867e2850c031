// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IReportMapInfo2 : IReportMapInfo
	{
		/// <summary>The size of the picture, in twips.</summary>
		int Width { get; set; }
		int Height { get; set; }
	}
}
