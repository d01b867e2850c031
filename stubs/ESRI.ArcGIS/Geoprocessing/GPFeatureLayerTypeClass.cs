// Stand-in for the host GIS framework's geoprocessing Feature Layer data type (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>Values that are a feature layer: a layer of a map, or the path of a feature class.</summary>
	public class GPFeatureLayerTypeClass : IGPDataType
	{
		public string Name { get { return "GPFeatureLayer"; } }

		public IGPValue CreateValue(string text)
		{
			var value = new GPFeatureLayerClass();
			value.SetAsText(text);
			return value;
		}
	}
}
