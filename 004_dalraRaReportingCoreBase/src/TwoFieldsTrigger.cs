using System;
using System.Collections.Generic;
using System.Xml;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Compares two fields with zero. A key has one letter per field, E (equal to zero), G
	/// (greater) or L (less): "GL" matches a positive first and a negative second value.
	/// </summary>
	public class TwoFieldsTrigger : Trigger
	{
		public TwoFieldsTrigger()
		{
		}

		public TwoFieldsTrigger(IEnumerable<KeyValuePair<string, IEnumerable<Setter>>> cases)
			: base(cases)
		{
		}

		public FieldReference Field1
		{
			get;
			set;
		}

		public FieldReference Field2
		{
			get;
			set;
		}

		public override TriggerType Type
		{
			get { return TriggerType.TwoFields; }
		}

		public override FieldReference[] Fields
		{
			get { return new[] { Field1, Field2 }; }
			set
			{
				Field1 = value[0];
				Field2 = value[1];
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			Field1 = ReadField(reader, "field1");
			Field2 = ReadField(reader, "field2");
		}

		public override void WriteXml(XmlWriter writer)
		{
			WriteField(writer, "field1", Field1);
			WriteField(writer, "field2", Field2);
		}

		protected override object ParseKey(string key)
		{
			if (key == null || key.Length != 2 || "EGL".IndexOf(key[0]) < 0 || "EGL".IndexOf(key[1]) < 0)
			{
				throw new FormatException("Invalid trigger key '" + key + "'");
			}
			return key;
		}

		protected override bool Matches(object condition, DataRecord record)
		{
			double? v1 = GetNumber(record, Field1);
			double? v2 = GetNumber(record, Field2);
			if (!v1.HasValue || !v2.HasValue)
			{
				return false;
			}
			string key = (string)condition;
			return key[0] == Sign(v1.Value) && key[1] == Sign(v2.Value);
		}

		private static char Sign(double value)
		{
			return value > 0 ? 'G' : value < 0 ? 'L' : 'E';
		}
	}
}
