/*
 * Content that holds a nested table in a child-flagged report property. It names its data table
 * through FieldObject's DataTable property, which inherits, so both element kinds read and write
 * the same property.
 */
using System;

namespace dalraRa.ReportingCoreBase
{
	public class SubtableObject : Content
	{
		public static readonly ReportProperty SubtableProperty;

		static SubtableObject()
		{
			Type type = typeof(SubtableObject);
			// Registered with PropertyOptions.Child, with null as the default subtable.
			SubtableProperty = ReportProperty.Register("Subtable", typeof(Table), type, null, PropertyOptions.Child);
		}

		public override ContentType ContentType
		{
			get { return ContentType.Subtable; }
		}

		public string DataTable
		{
			get { return (string)GetValue(FieldObject.DataTableProperty); }
			set { SetValue(FieldObject.DataTableProperty, value); }
		}

		public Table Subtable
		{
			get { return (Table)GetValue(SubtableProperty); }
			set { SetValue(SubtableProperty, value); }
		}
	}
}
