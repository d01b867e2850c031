// Stand-in for the host GIS framework's layer events interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILayerEvents
	{
		void VisibilityChanged(bool currentState);
	}
}
