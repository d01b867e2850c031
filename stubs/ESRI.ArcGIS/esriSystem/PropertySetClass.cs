// Stand-in for the host GIS framework's property set (stubs/ESRI.ArcGIS, see README): names are
// case-insensitive and keep the order in which they were first set.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
	public class PropertySetClass : IPropertySet
	{
		private readonly List<KeyValuePair<string, object>> m_properties = new List<KeyValuePair<string, object>>();

		public int Count { get { return m_properties.Count; } }

		public void SetProperty(string Name, object Value)
		{
			int i = IndexOf(Name);
			if (i < 0)
				m_properties.Add(new KeyValuePair<string, object>(Name, Value));
			else
				m_properties[i] = new KeyValuePair<string, object>(m_properties[i].Key, Value);
		}

		/// <summary>The value of the named property, or null when it is not set.</summary>
		public object GetProperty(string Name)
		{
			int i = IndexOf(Name);
			return i < 0 ? null : m_properties[i].Value;
		}

		/// <summary>The properties in the order they were set (used by XMLSerializerClass).</summary>
		internal IEnumerable<KeyValuePair<string, object>> Properties { get { return m_properties; } }

		private int IndexOf(string name)
		{
			return m_properties.FindIndex(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
