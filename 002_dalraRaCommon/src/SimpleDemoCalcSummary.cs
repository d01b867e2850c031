
using System;
using System.Collections.Generic;
using BABusinessObjectsLib;

namespace dalraRa.Common
{
	/// <summary>
	/// Demographic values held by name, in the order they were first set.
	/// </summary>
	public class SimpleDemoCalcSummary : IBADemoCalcSummary3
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

		/// <summary>The value of the name; null when it has none.</summary>
		public object get_ValueAsObject(string name)
		{
			return Values[name];
		}

		/// <summary>Adds the weighted value to the named value (0 when it has none).</summary>
		public void AddValue(BDSLib.BDSSummarization summarization, double value, double weight)
		{
			object current = Values[summarization.Name];
			Values[summarization.Name] = (current == null ? 0 : Convert.ToDouble(current)) + value * weight;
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
