// Stand-in for the host GIS framework's geoprocessing value enumerator interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	public interface IEnumGPValue
	{
		/// <summary>The next value, or null after the last.</summary>
		IGPValue Next();
		void Reset();
	}
}
