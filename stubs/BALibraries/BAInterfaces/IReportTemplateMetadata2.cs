// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IReportTemplateMetadata2 : IReportTemplateMetadata
	{
		/// <summary>The images that every report of the template shows.</summary>
		IImageInfos StaticImages { get; }
	}
}
