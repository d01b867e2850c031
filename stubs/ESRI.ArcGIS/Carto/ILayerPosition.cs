// Stand-in for the host GIS framework's layer position interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILayerPosition
	{
		double LayerWeight { get; set; }
	}
}
