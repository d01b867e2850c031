// Stand-in for the host GIS framework's geoprocessing multi-value interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>A list of values of one parameter.</summary>
	public interface IGPMultiValue : IGPValue
	{
		int Count { get; }
		IGPValue get_Value(int Index);
		void AddValue(IGPValue Value);
		IEnumGPValue Values { get; }
	}
}
