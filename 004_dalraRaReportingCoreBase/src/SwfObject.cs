/*
 * Holds a Flash movie's report variable names and data fields, and shows the fields both as a live
 * list and, through IReferenceFields, as an array.
 */
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A Flash movie that is given the report variables and the data fields it names.
	/// </summary>
	public class SwfObject : ExternalObject, IReferenceFields
	{
		private List<string> variables = new List<string>();
		private List<FieldReference> fields = new List<FieldReference>();

		public IList<string> Variables
		{
			get { return variables; }
		}

		public IList<FieldReference> Fields
		{
			get { return fields; }
		}

		public override ContentType ContentType
		{
			get { return ContentType.Swf; }
		}

		FieldReference[] IReferenceFields.Fields
		{
			get { return fields.ToArray(); }
			// Replaces the list rather than filling it, so a list got earlier from Fields no
			// longer belongs to this object.
			set { fields = new List<FieldReference>(value); }
		}

		public override ReportElement Clone()
		{
			var swf = (SwfObject)base.Clone();
			// New lists let items be added to or removed from the copy without touching this
			// object's lists.
			swf.variables = new List<string>(variables);
			swf.fields = new List<FieldReference>(fields);
			return swf;
		}
	}
}
