// Stand-in for the host GIS framework's geoprocessing parameter types (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	public enum esriGPParameterType
	{
		esriGPParameterTypeRequired = 0,
		esriGPParameterTypeOptional = 1,
		esriGPParameterTypeDerived = 2
	}
}
