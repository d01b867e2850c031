// Stand-in for the host GIS framework's log support interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>An object that writes to the host application's log.</summary>
	public interface ILogSupport
	{
		void InitLogging(ILog log);
	}
}
