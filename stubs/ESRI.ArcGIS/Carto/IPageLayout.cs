// Stand-in for the host GIS framework's page layout interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	/// <summary>The page of a map document, with its map frames.</summary>
	public interface IPageLayout
	{
	}
}
