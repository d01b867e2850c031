// Stand-in for the host GIS framework's geoprocessing boolean value interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	public interface IGPBoolean : IGPValue
	{
		bool Value { get; set; }
	}
}
