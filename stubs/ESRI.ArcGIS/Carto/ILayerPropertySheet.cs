// Stand-in for the host GIS framework's layer property sheet interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILayerPropertySheet
	{
		bool ShowPropertySheet();
	}
}
