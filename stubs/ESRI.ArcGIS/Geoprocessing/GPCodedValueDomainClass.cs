// Stand-in for the host GIS framework's geoprocessing coded value domain (stubs/ESRI.ArcGIS, see README).
using System.Collections.Generic;

using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPCodedValueDomainClass : IGPCodedValueDomain, IGPDomain
	{
		private readonly List<KeyValuePair<string, string>> m_codes = new List<KeyValuePair<string, string>>();

		public int CodeCount { get { return m_codes.Count; } }

		public void AddStringCode(string Value, string Name)
		{
			m_codes.Add(new KeyValuePair<string, string>(Value, Name));
		}

		public string get_Value(int Index)
		{
			return m_codes[Index].Key;
		}

		public string get_Name(int Index)
		{
			return m_codes[Index].Value;
		}

		public void Empty()
		{
			m_codes.Clear();
		}

		/// <summary>An empty message when the value's text is one of the codes (case-sensitive), else an error.</summary>
		public IGPMessage MemberOf(IGPValue Value)
		{
			string text = Value == null ? null : Value.GetAsText();
			if (m_codes.Exists(c => c.Key == text))
				return new GPMessageClass();
			return new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = "The value " + text + " is not in the list of values." };
		}
	}
}
