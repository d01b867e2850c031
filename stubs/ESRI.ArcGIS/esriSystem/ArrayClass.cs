// Stand-in for the host GIS framework's array (stubs/ESRI.ArcGIS, see README).
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
	public class ArrayClass : IArray
	{
		private readonly List<object> m_items = new List<object>();

		public int Count { get { return m_items.Count; } }

		public object get_Element(int index)
		{
			return m_items[index];
		}

		public void Add(object unk)
		{
			m_items.Add(unk);
		}

		public void RemoveAll()
		{
			m_items.Clear();
		}
	}
}
