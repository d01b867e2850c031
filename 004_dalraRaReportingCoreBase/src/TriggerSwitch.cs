using System.Collections;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The keyed cases of a trigger, in the order they are tried, and its default case.
	/// </summary>
	public class TriggerSwitch : IEnumerable<TriggerCase>
	{
		private readonly List<TriggerCase> cases = new List<TriggerCase>();
		private readonly TriggerCase defaultCase = new TriggerCase(null);

		public int Count
		{
			get { return cases.Count; }
		}

		public TriggerCase Default
		{
			get { return defaultCase; }
		}

		/// <summary>
		/// The case with the key; a key without a case gives an empty case that is not added.
		/// </summary>
		public TriggerCase this[string key]
		{
			get { return Find(key) ?? new TriggerCase(key); }
		}

		public TriggerCase Find(string key)
		{
			return cases.Find(c => c.Key == key);
		}

		/// <summary>
		/// The case with the key, added when missing.
		/// </summary>
		public TriggerCase GetOrAdd(string key)
		{
			var triggerCase = Find(key);
			if (triggerCase == null)
			{
				triggerCase = new TriggerCase(key);
				cases.Add(triggerCase);
			}
			return triggerCase;
		}

		public IEnumerator<TriggerCase> GetEnumerator()
		{
			return cases.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
