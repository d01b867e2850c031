/*
 * Keeps an ordered, index-addressed list of boundary descriptions for COM callers. Items keep
 * their insertion order, Remove shifts later items down by one, and an index out of range throws
 * from the underlying ArrayList.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using BAInterfaces;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
	[ComVisible(true)]
	[Guid("AD2A5404-1C4C-4544-bc6e-3301b9f55288")]
	[ClassInterface(ClassInterfaceType.None)]
	public class BoundaryInfoCollection:IBoundaryInfoCollection
	{
		private ArrayList m_array = new ArrayList();
		public BoundaryInfoCollection()
		{
		}

		#region IBoundaryInfoCollection Members

		public void Add(BAInterfaces.IBoundaryInfo pVal)
		{
			m_array.Add(pVal);
		}

		public int Count
		{
			get{ return m_array.Count; }
		}

		public void Remove(int idx)
		{
			m_array.RemoveAt(idx);
		}

		public void RemoveAll()
		{
			m_array.Clear();
		}

		public BAInterfaces.IBoundaryInfo GetItem(int idx)
		{
			// Add accepts only IBoundaryInfo, so this cast succeeds for every stored item.
			BAInterfaces.IBoundaryInfo item = m_array[idx] as IBoundaryInfo;
			return item;
		}

		#endregion
	}
}
