// Stand-in for the host GIS framework's drawing phases (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public enum esriDrawPhase
	{
		esriDPGeography = 1,
		esriDPAnnotation = 2,
		esriDPSelection = 4
	}
}
