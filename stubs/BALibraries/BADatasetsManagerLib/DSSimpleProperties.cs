// Stand-in for the product's native dataset manager (stubs/BALibraries, see README): named values
// of a dataset or layer.
using System;
using System.Collections.Generic;
using BACommonInterfacesLib;

namespace BADatasetsManagerLib
{
	internal class DSSimpleProperties : IDSSimpleProperties
	{
		private readonly Dictionary<string, string> m_values;

		internal DSSimpleProperties(IDictionary<string, string> values)
		{
			m_values = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
		}

		public string GetValueByName(string Name)
		{
			string value;
			return m_values.TryGetValue(Name, out value) ? value : "";
		}
	}
}
