/*
 * Keeps a hyperlink's child inlines and gives field-renaming code access to its address field. The
 * inlines sit in a ChildCollection owned by this object, so each inline added becomes a child of
 * the hyperlink. GetChildren yields the base children first and then the inlines. GetPlainText
 * joins the plain text of the inlines in order. Clone copies the base element and then fills the
 * copy with cloned inlines.
 */
using System.Collections.Generic;
using System.Text;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Linked text. The address is Url, the text of a report variable, or the value of a field;
	/// the field is kept in FieldObject's DataTable and FieldName properties.
	/// </summary>
	public class HyperlinkObject : TextInline, IReferenceFields
	{
		private ChildCollection<TextInline> inlines;

		public HyperlinkObject()
		{
			inlines = new ChildCollection<TextInline>(this);
		}

		public HyperlinkUrlSource UrlSource { get; set; }

		public string Url { get; set; }

		public string UrlVariable { get; set; }

		public FieldReference UrlField
		{
			get { return FieldReference.Get(this); }
			set { FieldReference.Set(this, value); }
		}

		public IList<TextInline> Inlines
		{
			get { return inlines; }
		}

		FieldReference[] IReferenceFields.Fields
		{
			// Only a Field-sourced address counts as a field reference, so Local and Variable
			// links report an empty array. The setter still writes UrlField whenever it gets at
			// least one entry.
			get { return UrlSource == HyperlinkUrlSource.Field ? new[] { UrlField } : new FieldReference[0]; }
			set
			{
				if (value.Length > 0)
				{
					UrlField = value[0];
				}
			}
		}

		public override string GetPlainText()
		{
			var text = new StringBuilder();
			foreach (var inline in inlines)
			{
				text.Append(inline.GetPlainText());
			}
			return text.ToString();
		}

		protected internal override IEnumerable<ReportElement> GetChildren()
		{
			foreach (var child in base.GetChildren())
			{
				yield return child;
			}
			foreach (var inline in inlines)
			{
				yield return inline;
			}
		}

		public override ReportElement Clone()
		{
			var hyperlink = (HyperlinkObject)base.Clone();
			// The copy gets a new collection owned by the copy, so each cloned inline takes the
			// copy as its parent and not the original.
			hyperlink.inlines = new ChildCollection<TextInline>(hyperlink);
			hyperlink.inlines.CloneFrom(inlines);
			return hyperlink;
		}
	}
}
