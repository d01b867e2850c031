// Stand-in for the host GIS framework's element interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	/// <summary>An element of a page.</summary>
	public interface IElement
	{
	}
}
