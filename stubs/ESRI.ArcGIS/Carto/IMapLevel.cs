// Stand-in for the host GIS framework's map level interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface IMapLevel
	{
		int MapLevel { get; set; }
	}
}
