// Stand-in for the host GIS framework's string array (stubs/ESRI.ArcGIS, see README).
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
	public class StrArrayClass : IStringArray
	{
		private readonly List<string> m_items = new List<string>();

		public int Count { get { return m_items.Count; } }

		public string get_Element(int index)
		{
			return m_items[index];
		}

		public void Add(string Element)
		{
			m_items.Add(Element);
		}

		public void RemoveAll()
		{
			m_items.Clear();
		}
	}
}
