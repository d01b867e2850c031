// Stand-in for the host GIS framework's point structure (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public struct WKSPoint
	{
	}
}
