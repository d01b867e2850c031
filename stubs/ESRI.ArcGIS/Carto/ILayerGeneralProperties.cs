// Stand-in for the host GIS framework's layer general properties interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILayerGeneralProperties
	{
		double LastMinimumScale { get; }
		double LastMaximumScale { get; }
		string LayerDescription { get; set; }
	}
}
