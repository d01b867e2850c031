// Stand-in for the host GIS framework's geoprocessing Boolean data type (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>Values that are a boolean.</summary>
	public class GPBooleanTypeClass : IGPDataType
	{
		public string Name { get { return "Boolean"; } }

		public IGPValue CreateValue(string text)
		{
			var value = new GPBooleanClass();
			value.SetAsText(text);
			return value;
		}
	}
}
