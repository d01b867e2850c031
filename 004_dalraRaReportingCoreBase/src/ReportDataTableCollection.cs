/*
 * Keeps tables by name, ignoring case, while remembering the order they were added. A list holds
 * the pairs in order and backs enumeration, Count, Keys, Values and CopyTo. A dictionary with an
 * ordinal, case-ignoring comparer serves lookups. Every method that changes the collection updates
 * both, so they always hold the same names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The tables of a data source by name (ignoring case), enumerated in the order they were
	/// added; the first is the main table.
	/// </summary>
	public class ReportDataTableCollection : IDictionary<string, ReportDataTable>
	{
		private readonly List<KeyValuePair<string, ReportDataTable>> items = new List<KeyValuePair<string, ReportDataTable>>();
		private readonly Dictionary<string, ReportDataTable> byName = new Dictionary<string, ReportDataTable>(StringComparer.OrdinalIgnoreCase);

		public int Count
		{
			get { return items.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public ICollection<string> Keys
		{
			// Builds a new list on each call, so changing it does not change the collection.
			get { return items.Select(i => i.Key).ToList(); }
		}

		public ICollection<ReportDataTable> Values
		{
			get { return items.Select(i => i.Value).ToList(); }
		}

		/// <summary>
		/// Setting a name already present replaces its table in place.
		/// </summary>
		public ReportDataTable this[string name]
		{
			get { return byName[name]; }
			set
			{
				// Finding an existing entry with the same comparer keeps a replaced table at its
				// old position. For example, after adding "Orders", setting "ORDERS" still leaves
				// one entry at index 0, now keyed "ORDERS".
				int index = items.FindIndex(i => StringComparer.OrdinalIgnoreCase.Equals(i.Key, name));
				if (index >= 0)
				{
					items[index] = new KeyValuePair<string, ReportDataTable>(name, value);
				}
				else
				{
					items.Add(new KeyValuePair<string, ReportDataTable>(name, value));
				}
				byName[name] = value;
			}
		}

		public void Add(string name, ReportDataTable table)
		{
			// The dictionary is updated first, so a duplicate name throws before the list changes,
			// and the two stay in step.
			byName.Add(name, table);
			items.Add(new KeyValuePair<string, ReportDataTable>(name, table));
		}

		public void Add(ReportDataTable table)
		{
			Add(table.Name, table);
		}

		public bool ContainsKey(string name)
		{
			return byName.ContainsKey(name);
		}

		public bool TryGetValue(string name, out ReportDataTable table)
		{
			return byName.TryGetValue(name, out table);
		}

		public bool Remove(string name)
		{
			if (!byName.Remove(name))
			{
				return false;
			}
			// At most one entry can match here, since the dictionary keeps names unique.
			items.RemoveAll(i => StringComparer.OrdinalIgnoreCase.Equals(i.Key, name));
			return true;
		}

		public void Clear()
		{
			items.Clear();
			byName.Clear();
		}

		void ICollection<KeyValuePair<string, ReportDataTable>>.Add(KeyValuePair<string, ReportDataTable> item)
		{
			Add(item.Key, item.Value);
		}

		bool ICollection<KeyValuePair<string, ReportDataTable>>.Contains(KeyValuePair<string, ReportDataTable> item)
		{
			ReportDataTable table;
			// The table is matched by reference, because ReportDataTable does not overload ==.
			return byName.TryGetValue(item.Key, out table) && table == item.Value;
		}

		void ICollection<KeyValuePair<string, ReportDataTable>>.CopyTo(KeyValuePair<string, ReportDataTable>[] array, int index)
		{
			items.CopyTo(array, index);
		}

		bool ICollection<KeyValuePair<string, ReportDataTable>>.Remove(KeyValuePair<string, ReportDataTable> item)
		{
			// Removes the pair only when its name maps to that same table.
			return ((ICollection<KeyValuePair<string, ReportDataTable>>)this).Contains(item) && Remove(item.Key);
		}

		public IEnumerator<KeyValuePair<string, ReportDataTable>> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
