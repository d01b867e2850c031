// Stand-in for the host GIS framework's geoprocessing File data type (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>Values that are a file path.</summary>
	public class DEFileTypeClass : IGPDataType
	{
		public string Name { get { return "File"; } }

		public IGPValue CreateValue(string text)
		{
			var value = new GPStringClass();
			value.SetAsText(text);
			return value;
		}
	}
}
