// Stand-in for the host GIS framework's geoprocessing parameter interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	public interface IGPParameter
	{
		string Name { get; }
		string DisplayName { get; }
		esriGPParameterType ParameterType { get; }
		esriGPParameterDirection Direction { get; }
		IGPDataType DataType { get; }
		IGPValue Value { get; }
		IGPDomain Domain { get; }
		bool Enabled { get; }
		bool Altered { get; }
		bool HasBeenValidated { get; }
		int DisplayOrder { get; }
	}
}
