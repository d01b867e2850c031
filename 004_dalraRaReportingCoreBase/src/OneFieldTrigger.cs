/*
 * Turns each case key into a numeric predicate and tests one field of a record against it.
 * ParseKey returns a Func<double, bool>, built from the operator table or by ParseInterval.
 * Matches casts its condition back to that type, so it expects conditions made by ParseKey.
 * ReadXml and WriteXml carry only the field, under the name "field".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Compares the value of one field with each case key. A key is a comparison with a number
	/// ("=0", "&gt;0", "&lt;0", "&gt;=10", "&lt;&gt;5") or an interval ("[0;10)", "(5,7]"). A record
	/// without a numeric value matches no case.
	/// </summary>
	public class OneFieldTrigger : Trigger
	{
		/// <summary>
		/// Two-character operators come before their one-character prefixes because the first
		/// StartsWith hit wins. If "&gt;" came first, "&gt;=10" would match it and then fail to
		/// parse "=10".
		/// </summary>
		private static readonly string[] operators = { "<>", "!=", ">=", "<=", "=", ">", "<" };

		public OneFieldTrigger()
		{
		}

		public OneFieldTrigger(IEnumerable<KeyValuePair<string, IEnumerable<Setter>>> cases)
			: base(cases)
		{
		}

		public FieldReference Field
		{
			get;
			set;
		}

		public override TriggerType Type
		{
			get { return TriggerType.OneField; }
		}

		public override FieldReference[] Fields
		{
			get { return new[] { Field }; }
			// Only the first entry is used; any further entries are ignored.
			set { Field = value[0]; }
		}

		public override void ReadXml(XmlReader reader)
		{
			Field = ReadField(reader, "field");
		}

		public override void WriteXml(XmlWriter writer)
		{
			WriteField(writer, "field", Field);
		}

		protected override bool Matches(object condition, DataRecord record)
		{
			double? value = GetNumber(record, Field);
			// A record whose field gives no number matches no case at all, not even "<>5".
			return value.HasValue && ((Func<double, bool>)condition)(value.Value);
		}

		protected override object ParseKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new FormatException("A trigger case needs a key");
			}
			key = key.Trim();
			if (key[0] == '[' || key[0] == '(')
			{
				return ParseInterval(key);
			}
			foreach (string op in operators)
			{
				if (key.StartsWith(op, StringComparison.Ordinal))
				{
					double n = ParseNumber(key.Substring(op.Length), key);
					switch (op)
					{
						case "=": return (Func<double, bool>)(v => v == n);
						case ">": return (Func<double, bool>)(v => v > n);
						case "<": return (Func<double, bool>)(v => v < n);
						case ">=": return (Func<double, bool>)(v => v >= n);
						case "<=": return (Func<double, bool>)(v => v <= n);
						// Both "<>" and "!=" reach this branch.
						default: return (Func<double, bool>)(v => v != n);
					}
				}
			}
			throw new FormatException("Invalid trigger key '" + key + "'");
		}

		/// <summary>
		/// "[a;b)": square brackets include the bound, round ones exclude it; an empty bound is
		/// open.
		/// </summary>
		private static Func<double, bool> ParseInterval(string key)
		{
			char last = key[key.Length - 1];
			// The bounds may be split by ';' or ','. A decimal comma therefore gives three parts,
			// so "[0,5;1)" is rejected.
			string[] bounds = key.Substring(1, key.Length - 2).Split(';', ',');
			if ((last != ']' && last != ')') || bounds.Length != 2)
			{
				throw new FormatException("Invalid trigger interval '" + key + "'");
			}
			bool lowInclusive = key[0] == '[';
			bool highInclusive = last == ']';
			// An empty bound is open. For example, "[;10)" gives low = -infinity and high = 10
			// exclusive, so 9.9 matches and 10 does not.
			double low = bounds[0].Trim().Length == 0 ? double.NegativeInfinity : ParseNumber(bounds[0], key);
			double high = bounds[1].Trim().Length == 0 ? double.PositiveInfinity : ParseNumber(bounds[1], key);
			// For example, "(5,7]" rejects 5, accepts 6, and accepts 7.
			return v => (lowInclusive ? v >= low : v > low) && (highInclusive ? v <= high : v < high);
		}

		private static double ParseNumber(string s, string key)
		{
			double n;
			// Invariant culture means "1.5" is always one and a half, whatever the machine's
			// culture; exponents such as "1e3" are accepted too.
			if (!double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out n))
			{
				throw new FormatException("Invalid number in trigger key '" + key + "'");
			}
			return n;
		}
	}
}
