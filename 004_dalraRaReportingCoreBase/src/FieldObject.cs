/*
 * A field content element keeps its bound field, format, script, summary type and value in
 * registered report properties. The texts for zero and negative values are not plain properties:
 * they are stored as Value setters inside a one-field trigger, keyed by "=0" and "<0". The offsets
 * and scales reuse the floating-element position and size properties. Through IReferenceFields,
 * the field names a script puts in square brackets can be listed and then rewritten in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace dalraRa.ReportingCoreBase
{
	public class FieldObject : Content, IReferenceFields
	{
		/// <summary>
		/// The lazy match takes each bracketed name on its own: "[a] + [b]" yields a and b, not one
		/// match spanning both.
		/// </summary>
		private static Regex usedFieldsRegex = new Regex(@"\[(.+?)\]", RegexOptions.Compiled);

		public static readonly ReportProperty DataTableProperty;

		public static readonly ReportProperty FieldNameProperty;

		public static readonly ReportProperty FormatProperty;

		public static readonly ReportProperty IsValidProperty;

		public static readonly ReportProperty ScriptProperty;

		public static readonly ReportProperty SummaryTypeProperty;

		public static readonly ReportProperty ValueProperty;

		static FieldObject()
		{
			Type type = typeof(FieldObject);
			// Of the properties here, only the table name is registered with
			// PropertyOptions.Inherits. SubtableObject and FieldReference also read and write this
			// same property.
			DataTableProperty = ReportProperty.Register("DataTable", typeof(string), type, null, PropertyOptions.Inherits);
			FieldNameProperty = ReportProperty.Register("FieldName", typeof(string), type, null);
			FormatProperty = ReportProperty.Register("Format", typeof(string), type, null);
			// IsValid defaults to true, using the shared boxed value. SummaryType defaults to
			// First.
			IsValidProperty = ReportProperty.Register("IsValid", typeof(bool), type, Boxes.True);
			ScriptProperty = ReportProperty.Register("Script", typeof(string), type, null);
			SummaryTypeProperty = ReportProperty.Register("SummaryType", typeof(SummaryType), type, SummaryType.First);
			ValueProperty = ReportProperty.Register("Value", typeof(string), type, null);
		}

		public string EqualToZeroString
		{
			get { return GetTriggerValue("=0"); }
			set { SetTriggerValue("=0", value); }
		}

		public FieldReference Field
		{
			// Reads and writes the table and the field-name properties as one pair, through
			// FieldReference.Get and Set.
			get { return FieldReference.Get(this); }
			set { FieldReference.Set(this, value); }
		}

		public string Format
		{
			get { return (string)GetValue(FormatProperty); }
			set { SetValue(FormatProperty, value); }
		}

		public bool IsValid
		{
			get { return (bool)GetValue(IsValidProperty); }
			set { SetValue(IsValidProperty, Boxes.Box(value)); }
		}

		public string LessThanZeroString
		{
			get { return GetTriggerValue("<0"); }
			set { SetTriggerValue("<0", value); }
		}

		/// <summary>
		/// OffsetX, OffsetY, ScaleX and ScaleY map onto FloatingElement's Left, Top, Width and
		/// Height properties. OffsetY therefore writes the Top property, whose registration carries
		/// a change callback.
		/// </summary>
		public int OffsetX
		{
			get { return (int)GetValue(FloatingElement.LeftProperty); }
			set { SetValue(FloatingElement.LeftProperty, value); }
		}

		public int OffsetY
		{
			get { return (int)GetValue(FloatingElement.TopProperty); }
			set { SetValue(FloatingElement.TopProperty, value); }
		}

		public int ScaleX
		{
			get { return (int)GetValue(FloatingElement.WidthProperty); }
			set { SetValue(FloatingElement.WidthProperty, value); }
		}

		public int ScaleY
		{
			get { return (int)GetValue(FloatingElement.HeightProperty); }
			set { SetValue(FloatingElement.HeightProperty, value); }
		}

		public string Script
		{
			get { return (string)GetValue(ScriptProperty); }
			set { SetValue(ScriptProperty, value); }
		}

		public SummaryType SummaryType
		{
			get { return (SummaryType)GetValue(SummaryTypeProperty); }
			set { SetValue(SummaryTypeProperty, value); }
		}

		public override ContentType ContentType
		{
			get { return ContentType.Field; }
		}

		public string Value
		{
			get { return (string)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public override string ToString()
		{
			return Field.ToString();
		}

		private string GetTriggerValue(string key)
		{
			// Looks up the key's case in the trigger's switch and reads that case's setter for
			// ValueProperty. Returns null when there is no trigger or no such setter.
			Trigger trigger = this.Trigger;
			if (trigger != null)
			{
				Setter setter = trigger.Switch[key].Setters[ValueProperty];
				if (setter != null)
				{
					return (string)setter.Value;
				}
			}
			return null;
		}

		private void SetTriggerValue(string key, string value)
		{
			// A trigger is built only when none of this kind exists yet; an existing one gets the
			// value in the key's case.
			OneFieldTrigger trigger = this.Trigger as OneFieldTrigger;
			if (trigger == null)
			{
				// The new trigger starts with a single case: the key mapped to one setter that
				// assigns the value.
				List<KeyValuePair<string, IEnumerable<Setter>>> switchCases = new List<KeyValuePair<string, IEnumerable<Setter>>>();
				List<Setter> setters = new List<Setter>();
				setters.Add(new Setter(ValueProperty, value));
				switchCases.Add(new KeyValuePair<string, IEnumerable<Setter>>(key, setters));
				trigger = new OneFieldTrigger(switchCases);
				// The new trigger watches the same field that this object displays.
				trigger.Field = Field;
				Trigger = trigger;
			}
			else
			{
				trigger.AddSetter(key, new Setter(ValueProperty, value));
			}
		}

		/// <summary>
		/// Without a script, only the bound field is reported. With a script, every bracketed name
		/// is parsed; for example, "[Orders.Total]*2" yields Table "Orders" and Name "Total".
		/// </summary>
		FieldReference[] IReferenceFields.Fields
		{
			get
			{
				string script = Script;
				if (script == null)
				{
					return new FieldReference[] { Field };
				}
				MatchCollection matches = usedFieldsRegex.Matches(script);
				FieldReference[] fields = new FieldReference[matches.Count];
				for (int i = 0; i < fields.Length; i++)
				{
					fields[i] = FieldReference.Parse(matches[i].Groups[1].Value);
				}
				return fields;
			}
			set
			{
				// Each bracket match is replaced, in order, by the next element of value. The
				// array must follow the getter's order and hold at least one element per bracket:
				// a script with three brackets uses value[0] to value[2].
				string script = Script;
				if (script != null)
				{
					int index = 0;
					Script = usedFieldsRegex.Replace(script, match => "[" + value[index++].ToString() + "]");
				}
				else
				{
					// Without a script, only value[0] is used.
					Field = value[0];
				}
			}
		}
	}
}
