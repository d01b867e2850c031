// Stand-in for the product's native dataset manager (stubs/BALibraries, see README).
using System;
using System.Collections.Generic;
using System.Linq;
using BACommonInterfacesLib;

namespace BADatasetsManagerLib
{
	/// <summary>Named values of a dataset, layer, task or property, in the order they were read.</summary>
	internal class DSSimpleProperties : IDSSimpleProperties
	{
		private readonly List<KeyValuePair<string, string>> m_values;

		internal DSSimpleProperties(IEnumerable<KeyValuePair<string, string>> values)
		{
			m_values = values.ToList();
		}

		public int Count { get { return m_values.Count; } }

		public string get_PropertyName(int index)
		{
			return m_values[index].Key;
		}

		public string get_PropertyValue(int index)
		{
			return m_values[index].Value;
		}

		public string GetValueByName(string Name)
		{
			int i = m_values.FindIndex(v => string.Equals(v.Key, Name, StringComparison.OrdinalIgnoreCase));
			return i < 0 ? "" : m_values[i].Value;
		}
	}
}
