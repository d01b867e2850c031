// Stand-in for the host GIS framework's geoprocessing coded value domain interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>A domain that lists its values, each with a name.</summary>
	public interface IGPCodedValueDomain : IGPDomain
	{
		int CodeCount { get; }
		void AddStringCode(string Value, string Name);
		string get_Value(int Index);
		string get_Name(int Index);
		void Empty();
	}
}
