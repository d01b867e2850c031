// Stand-in for the host GIS framework's symbol levels interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ISymbolLevels
	{
		bool UseSymbolLevels { get; set; }
	}
}
