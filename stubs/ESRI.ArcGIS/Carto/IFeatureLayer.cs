// Stand-in for the host GIS framework's feature layer interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface IFeatureLayer
	{
	}
}
