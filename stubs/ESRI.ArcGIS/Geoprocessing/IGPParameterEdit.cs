// Stand-in for the host GIS framework's geoprocessing parameter editing interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	public interface IGPParameterEdit : IGPParameter
	{
		new string Name { get; set; }
		new string DisplayName { get; set; }
		new esriGPParameterType ParameterType { get; set; }
		new esriGPParameterDirection Direction { get; set; }
		new IGPDataType DataType { get; set; }
		new IGPValue Value { get; set; }
		new IGPDomain Domain { get; set; }
		new bool Enabled { get; set; }
		new bool Altered { get; set; }
		new bool HasBeenValidated { get; set; }
		new int DisplayOrder { get; set; }
	}
}
