// Stand-in for the host GIS framework's cancel tracker interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public interface ITrackCancel
	{
	}
}
