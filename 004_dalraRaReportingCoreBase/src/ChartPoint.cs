using System;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// One value of a series: the value of Field.
	/// </summary>
	public class ChartPoint : ChartPointBase
	{
		/// <summary>
		/// The field is kept as two string properties, its table and its name, and Field joins
		/// them.
		/// </summary>
		public static readonly ReportProperty DataTableProperty;
		public static readonly ReportProperty FieldNameProperty;

		static ChartPoint()
		{
			Type type = typeof(ChartPoint);
			DataTableProperty = ReportProperty.Register("DataTable", typeof(string), type, null);
			FieldNameProperty = ReportProperty.Register("FieldName", typeof(string), type, null);
		}

		public FieldReference Field
		{
			get { return FieldReference.Get(this, DataTableProperty, FieldNameProperty); }
			set { FieldReference.Set(this, DataTableProperty, FieldNameProperty, value); }
		}

		/// <summary>
		/// The order is fixed: index 0 is Field, index 1 CaptionField; SetFields reads them back in
		/// that order.
		/// </summary>
		protected override FieldReference[] GetFields()
		{
			return new[] { Field, CaptionField };
		}

		protected override void SetFields(FieldReference[] fields)
		{
			Field = fields[0];
			CaptionField = fields[1];
		}

		public override string ToString()
		{
			// Without a text of its own a point is named by its field.
			return !string.IsNullOrEmpty(Text) ? Text : Field.ToString();
		}
	}
}
