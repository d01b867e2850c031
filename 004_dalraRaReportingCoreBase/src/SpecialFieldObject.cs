using System;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A field that names an item of the report information rather than a data column:
	/// ReportName (the title), ReportTitle (the subtitle), ReportTitle2, TemplateName or ReportType.
	/// </summary>
	public class SpecialFieldObject : SpecialObject, IReferenceFields
	{
		public static readonly ICollection<string> StandardNames = new HashSet<string>(
			new[] { "ReportName", "ReportTitle", "ReportTitle2", "TemplateName", "ReportType" }, StringComparer.OrdinalIgnoreCase);

		public FieldReference Field
		{
			get { return FieldReference.Get(this); }
			set { FieldReference.Set(this, value); }
		}

		FieldReference[] IReferenceFields.Fields
		{
			get { return new[] { Field }; }
			set { Field = value[0]; }
		}

		public override string ToString()
		{
			return Field.ToString();
		}
	}
}
