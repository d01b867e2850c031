/*
 * A value type that names a data field by column name plus an optional table name. Parse splits
 * text on its last dot and ToString joins the two parts again. Equality compares both parts
 * ordinally, so case matters. The static helpers move a reference into and out of a report
 * element's table and field-name properties, by default FieldObject's. The table is read only when
 * a name is present.
 */
using System;

namespace dalraRa.ReportingCoreBase
{
	[Serializable]
	public struct FieldReference : ICloneable
	{
		public static readonly FieldReference Empty;

		public FieldReference(string name)
			: this()
		{
			Name = name;
		}

		public FieldReference(string table, string name)
			: this()
		{
			Table = table;
			Name = name;
		}

		public bool IsEmpty
		{
			// Only the name decides emptiness, so a reference with a table but no name still
			// counts as empty.
			get { return string.IsNullOrEmpty(Name); }
		}

		public string Name
		{
			get;
			set;
		}

		public string Table
		{
			get;
			set;
		}

		public static FieldReference Parse(string s)
		{
			// Splits on the last dot: "db.Orders.Total" gives Table "db.Orders" and Name "Total".
			// With no dot, Table stays null.
			int index = s.LastIndexOf('.');
			if (index < 0)
			{
				return new FieldReference { Name = s };
			}
			return new FieldReference { Table = s.Substring(0, index), Name = s.Substring(index + 1) };
		}

		public static bool operator ==(FieldReference left, FieldReference right)
		{
			StringComparer comparer = StringComparer.Ordinal;
			return comparer.Equals(left.Name, right.Name) && comparer.Equals(left.Table, right.Table);
		}

		public static bool operator !=(FieldReference left, FieldReference right)
		{
			return !(left == right);
		}

		public override int GetHashCode()
		{
			StringComparer comparer = StringComparer.Ordinal;
			// Unchecked lets the multiply-and-add mixing wrap around. A null part adds 0, matching
			// ==, which treats two null parts as equal.
			unchecked
			{
				int code = -1134271262;
				code = code * -1521134295 + ((Name != null) ? comparer.GetHashCode(Name) : 0);
				code = code * -1521134295 + ((Table != null) ? comparer.GetHashCode(Table) : 0);
				return code;
			}
		}

		public override bool Equals(object obj)
		{
			if (obj is FieldReference)
			{
				return this == (FieldReference)obj;
			}
			return false;
		}

		public override string ToString()
		{
			// A null table prints just the name, but an empty-string table still prints a leading
			// dot.
			if (Table == null)
			{
				return Name;
			}
			return Table + "." + Name;
		}

		public static void Clear(ReportElement element)
		{
			element.ClearValue(FieldObject.DataTableProperty);
			element.ClearValue(FieldObject.FieldNameProperty);
		}

		internal static FieldReference Get(ReportElement element)
		{
			return Get(element, FieldObject.DataTableProperty, FieldObject.FieldNameProperty);
		}

		internal static FieldReference Get(ReportElement element, ReportProperty dataTableProperty, ReportProperty fieldNameProperty)
		{
			// The table is looked up only when a name exists, so an empty reference never carries
			// a table.
			FieldReference field = new FieldReference((string)element.GetValue(fieldNameProperty));
			if (!field.IsEmpty)
			{
				field.Table = element.GetValue(dataTableProperty) as string;
			}
			return field;
		}

		internal static string GetLocal(ReportElement element)
		{
			return GetLocal(element, FieldObject.DataTableProperty, FieldObject.FieldNameProperty);
		}

		internal static string GetLocal(ReportElement element, ReportProperty dataTableProperty, ReportProperty fieldNameProperty)
		{
			FieldReference field = new FieldReference((string)element.GetValue(fieldNameProperty));
			if (!field.IsEmpty)
			{
				// Unlike Get, this reads the table with GetLocalValue instead of GetValue, and
				// returns text rather than a reference.
				field.Table = element.GetLocalValue(dataTableProperty) as string;
			}
			return field.ToString();
		}

		internal static void Set(ReportElement element, FieldReference field)
		{
			Set(element, FieldObject.DataTableProperty, FieldObject.FieldNameProperty, field);
		}

		internal static void Set(ReportElement element, ReportProperty dataTableProperty, ReportProperty fieldNameProperty, FieldReference field)
		{
			element.SetValue(fieldNameProperty, field.Name);
			// A null table clears the stored table value rather than storing null.
			if (field.Table != null)
			{
				element.SetValue(dataTableProperty, field.Table);
			}
			else
			{
				element.ClearValue(dataTableProperty);
			}
		}

		object ICloneable.Clone()
		{
			// Returning this boxes a copy of the struct, which is enough for a value type.
			return this;
		}
	}
}
