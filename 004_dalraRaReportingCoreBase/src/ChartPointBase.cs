using System.Drawing;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// What series and points share: a caption (Text or the value of CaptionField, which is kept
	/// in FieldObject's DataTable and FieldName properties), colors and a line thickness.
	/// </summary>
	public abstract class ChartPointBase : StyledElement, IReferenceFields
	{
		protected ChartPointBase()
		{
			Thickness = 1;
		}

		public string Text { get; set; }

		public Color? Color { get; set; }

		public Color? Color2 { get; set; }

		public double Thickness { get; set; }

		public FieldReference CaptionField
		{
			get { return FieldReference.Get(this); }
			set { FieldReference.Set(this, value); }
		}

		/// <summary>
		/// The fields the point refers to, the caption field last.
		/// </summary>
		protected virtual FieldReference[] GetFields()
		{
			return new[] { CaptionField };
		}

		protected virtual void SetFields(FieldReference[] fields)
		{
			CaptionField = fields[fields.Length - 1];
		}

		FieldReference[] IReferenceFields.Fields
		{
			get { return GetFields(); }
			set { SetFields(value); }
		}
	}
}
