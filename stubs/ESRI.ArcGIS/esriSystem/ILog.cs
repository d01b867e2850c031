// Stand-in for the host GIS framework's log interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>The host application's log.</summary>
	public interface ILog
	{
		void AddMessage(int msgType, int msgCode, string msg);
	}
}
