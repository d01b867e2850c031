
using System;
using System.Collections.Generic;
using BABusinessObjectsLib;

namespace dalraRa.Common
{
	/// <summary>
	/// Demographic values held by name, in the order they were first set.
	/// </summary>
	public class SimpleDemoCalcSummary : IBADemoCalcSummary
	{
		private readonly List<string> m_names;

		public SimpleDemoCalcSummary(int capacity)
		{
			m_names = new List<string>(capacity);
			Values = new ValueMap(this, capacity);
		}

		/// <summary>The values by name (any case); a missing name gives null.</summary>
		public ValueMap Values { get; private set; }

		public int AggregationMethod { get; set; }

		public int SummarizationsCount { get { return m_names.Count; } }

		public string get_SummarizationName(int index)
		{
			return m_names[index];
		}

		/// <summary>The values of a summary by name.</summary>
		public class ValueMap
		{
			private readonly SimpleDemoCalcSummary m_owner;
			private readonly Dictionary<string, object> m_values;

			internal ValueMap(SimpleDemoCalcSummary owner, int capacity)
			{
				m_owner = owner;
				m_values = new Dictionary<string, object>(capacity, StringComparer.OrdinalIgnoreCase);
			}

			public object this[string name]
			{
				get
				{
					object value;
					return m_values.TryGetValue(name, out value) ? value : null;
				}
				set
				{
					if (!m_values.ContainsKey(name))
					{
						m_owner.m_names.Add(name);
					}
					m_values[name] = value;
				}
			}
		}
	}
}
