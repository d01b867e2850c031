// Stand-in for the host GIS framework's map frame interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	/// <summary>A page element that shows a map.</summary>
	public interface IMapFrame : IElement
	{
		IMap Map { get; }
	}
}
