// Stand-in for the host GIS framework's geoprocessing String data type (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>Values that are a text.</summary>
	public class GPStringTypeClass : IGPDataType
	{
		public string Name { get { return "String"; } }

		public IGPValue CreateValue(string text)
		{
			var value = new GPStringClass();
			value.SetAsText(text);
			return value;
		}
	}
}
