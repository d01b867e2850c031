// Stand-in for the host GIS framework's geoprocessing multi-value data type (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>Lists of values of one member type.</summary>
	public class GPMultiValueTypeClass : IGPDataType
	{
		public IGPDataType MemberDataType { get; set; }

		public string Name { get { return "MultiValue"; } }

		public IGPValue CreateValue(string text)
		{
			var value = new GPMultiValueClass();
			value.SetAsText(text);
			return value;
		}
	}
}
