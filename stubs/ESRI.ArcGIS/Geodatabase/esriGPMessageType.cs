// Stand-in for the host GIS framework's geoprocessing message types (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public enum esriGPMessageType
	{
		esriGPMessageTypeEmpty = 0,
		esriGPMessageTypeProcessDefinition = 1,
		esriGPMessageTypeProcessStart = 2,
		esriGPMessageTypeProcessStop = 3,
		esriGPMessageTypeInformative = 4,
		esriGPMessageTypeWarning = 50,
		esriGPMessageTypeError = 100,
		esriGPMessageTypeAbort = 101
	}
}
