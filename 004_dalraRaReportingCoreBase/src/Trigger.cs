using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Conditional values of an element: when a data record is rendered, the first case whose key
	/// matches the record gives the values set on the element, else the default case does.
	/// </summary>
	public abstract class Trigger : IReferenceFields
	{
		private readonly TriggerSwitch triggerSwitch = new TriggerSwitch();

		protected Trigger()
		{
		}

		protected Trigger(IEnumerable<KeyValuePair<string, IEnumerable<Setter>>> cases)
		{
			foreach (var pair in cases)
			{
				ReadInterval(pair.Key);
				foreach (var setter in pair.Value)
				{
					AddSetter(pair.Key, setter);
				}
			}
		}

		public abstract TriggerType Type
		{
			get;
		}

		public TriggerSwitch Switch
		{
			get { return triggerSwitch; }
		}

		public static Trigger Create(TriggerType type)
		{
			switch (type)
			{
				case TriggerType.OneField:
					return new OneFieldTrigger();
				case TriggerType.TwoFields:
					return new TwoFieldsTrigger();
				default:
					throw new ArgumentOutOfRangeException("type");
			}
		}

		/// <summary>
		/// Reads the trigger's own attributes from the trigger element the reader is on.
		/// </summary>
		public abstract void ReadXml(XmlReader reader);

		/// <summary>
		/// Writes the trigger's own attributes into the open trigger element.
		/// </summary>
		public abstract void WriteXml(XmlWriter writer);

		/// <summary>
		/// Adds the case of the key; a key the trigger cannot evaluate throws FormatException.
		/// </summary>
		public void ReadInterval(string key)
		{
			var triggerCase = Switch.GetOrAdd(key);
			triggerCase.Condition = ParseKey(key);
		}

		public void AddSetter(string key, Setter setter)
		{
			var triggerCase = Switch.Find(key);
			if (triggerCase == null)
			{
				ReadInterval(key);
				triggerCase = Switch.Find(key);
			}
			triggerCase.Setters.Add(setter);
		}

		public void AddDefaultSetter(ReportProperty property, Setter setter)
		{
			Switch.Default.Setters.Add(setter.Property == property ? setter : new Setter(property, setter.Value));
		}

		protected abstract object ParseKey(string key);

		protected abstract bool Matches(object condition, DataRecord record);

		public abstract FieldReference[] Fields
		{
			get;
			set;
		}

		/// <summary>
		/// The first case matching the record, else the default case.
		/// </summary>
		public TriggerCase Select(DataRecord record)
		{
			foreach (var triggerCase in Switch)
			{
				if (Matches(triggerCase.Condition, record))
				{
					return triggerCase;
				}
			}
			return Switch.Default;
		}

		/// <summary>
		/// Sets the values of the case selected by the record on the element.
		/// </summary>
		public void Apply(ReportElement element, DataRecord record)
		{
			foreach (var setter in Select(record).Setters)
			{
				element.SetValue(setter.Property, setter.Value);
			}
		}

		/// <summary>
		/// The field's value as a number; null when the record lacks the field or the value is
		/// empty or not numeric.
		/// </summary>
		protected static double? GetNumber(DataRecord record, FieldReference field)
		{
			if (record == null || field.IsEmpty || !record.HasColumn(field))
			{
				return null;
			}
			object value = record.GetValue(field);
			if (value == null || value is DBNull)
			{
				return null;
			}
			if (value is string)
			{
				double d;
				if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return d;
				}
				return null;
			}
			try
			{
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				return null;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		protected static FieldReference ReadField(XmlReader reader, string attribute)
		{
			string value = reader.GetAttribute(attribute);
			return string.IsNullOrEmpty(value) ? FieldReference.Empty : FieldReference.Parse(value);
		}

		protected static void WriteField(XmlWriter writer, string attribute, FieldReference field)
		{
			if (!field.IsEmpty)
			{
				writer.WriteAttributeString(attribute, field.ToString());
			}
		}
	}
}
