// Stand-in for the host GIS framework's geoprocessing data type interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>The type of a parameter's values.</summary>
	public interface IGPDataType
	{
		string Name { get; }
		/// <summary>A value of this type read from its text.</summary>
		IGPValue CreateValue(string text);
	}
}
