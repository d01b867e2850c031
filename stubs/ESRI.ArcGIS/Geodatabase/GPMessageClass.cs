// Stand-in for the host GIS framework's geoprocessing message (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public class GPMessageClass : IGPMessage
	{
		public esriGPMessageType Type { get; set; }

		public int ErrorCode { get; set; }

		public string Description { get; set; }

		public bool IsError()
		{
			return Type == esriGPMessageType.esriGPMessageTypeError || Type == esriGPMessageType.esriGPMessageTypeAbort;
		}

		public bool IsWarning()
		{
			return Type == esriGPMessageType.esriGPMessageTypeWarning;
		}
	}
}
