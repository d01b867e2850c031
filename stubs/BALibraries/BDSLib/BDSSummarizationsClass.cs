// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
// The summarizations of a BDS in file order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace BDSLib
{
	public class BDSSummarizationsClass : IBDSSummarizations
	{
		private readonly List<IBDSSummarization> m_items = new List<IBDSSummarization>();

		public int Count { get { return m_items.Count; } }

		public void Add(IBDSSummarization summarization)
		{
			m_items.Add(summarization);
		}

		/// <summary>Null for a name that no summarization has; a position out of range throws.</summary>
		public IBDSSummarization GetSum(object index)
		{
			string name = index as string;
			if (name == null)
				return m_items[Convert.ToInt32(index)];
			int i = FindSummarization(name);
			return i < 0 ? null : m_items[i];
		}

		public int FindSummarization(string name)
		{
			return m_items.FindIndex(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}
}
