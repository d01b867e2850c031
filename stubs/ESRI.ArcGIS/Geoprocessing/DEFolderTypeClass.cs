// Stand-in for the host GIS framework's geoprocessing Folder data type (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>Values that are a folder path.</summary>
	public class DEFolderTypeClass : IGPDataType
	{
		public string Name { get { return "Folder"; } }

		public IGPValue CreateValue(string text)
		{
			var value = new GPStringClass();
			value.SetAsText(text);
			return value;
		}
	}
}
