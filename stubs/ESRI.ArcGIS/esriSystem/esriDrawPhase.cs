// Stand-in for the host GIS framework's draw phase values (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public enum esriDrawPhase
	{
	}
}
