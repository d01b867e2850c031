// Stand-in for the host GIS framework's geoprocessing message interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IGPMessage
	{
		esriGPMessageType Type { get; set; }
		int ErrorCode { get; set; }
		string Description { get; set; }
		bool IsError();
		bool IsWarning();
	}
}
