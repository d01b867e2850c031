// Stand-in for the host GIS framework's geoprocessing parameter directions (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	public enum esriGPParameterDirection
	{
		esriGPParameterDirectionInput = 0,
		esriGPParameterDirectionOutput = 1
	}
}
