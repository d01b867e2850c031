// Stand-in for the host GIS framework's geoprocessing string value (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPStringClass : IGPValue
	{
		public string Value { get; set; }

		public string GetAsText()
		{
			return Value ?? "";
		}

		public IGPMessage SetAsText(string text)
		{
			Value = text;
			return new GPMessageClass();
		}

		public bool IsEmpty()
		{
			return string.IsNullOrEmpty(Value);
		}

		public void Empty()
		{
			Value = null;
		}
	}
}
