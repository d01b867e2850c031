// Stand-in for the host GIS framework's geoprocessing boolean value (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPBooleanClass : IGPBoolean
	{
		private bool? m_value;

		public bool Value { get { return m_value == true; } set { m_value = value; } }

		public string GetAsText()
		{
			return m_value == null ? "" : m_value.Value ? "true" : "false";
		}

		/// <summary>Reads true/false (any case), 1/0 or yes/no.</summary>
		public IGPMessage SetAsText(string text)
		{
			switch ((text ?? "").Trim().ToLowerInvariant())
			{
				case "true": case "1": case "yes":
					m_value = true;
					break;
				case "false": case "0": case "no":
					m_value = false;
					break;
				case "":
					m_value = null;
					break;
				default:
					return new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = "Not a boolean: " + text };
			}
			return new GPMessageClass();
		}

		public bool IsEmpty()
		{
			return m_value == null;
		}

		public void Empty()
		{
			m_value = null;
		}
	}
}
