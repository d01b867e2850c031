/*
 * Holds formatted text as a list of inlines that it owns. Text joins their plain text, GetChildren
 * adds them to the element tree after the base children, and Clone gives the copy its own list of
 * inlines.
 */
using System.Collections.Generic;
using System.Text;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Formatted text: a list of inlines (runs, breaks, links and embedded content).
	/// </summary>
	public class TextObject : Content
	{
		private ChildCollection<TextInline> inlines;

		public TextObject()
		{
			inlines = new ChildCollection<TextInline>(this);
		}

		public IList<TextInline> Inlines
		{
			get { return inlines; }
		}

		/// <summary>
		/// The plain text of all inlines.
		/// </summary>
		public string Text
		{
			get
			{
				var text = new StringBuilder();
				// Inlines with no text of their own add nothing, since the base GetPlainText
				// returns an empty string.
				foreach (var inline in inlines)
				{
					text.Append(inline.GetPlainText());
				}
				return text.ToString();
			}
		}

		public override ContentType ContentType
		{
			get { return ContentType.Text; }
		}

		protected internal override IEnumerable<ReportElement> GetChildren()
		{
			foreach (var child in base.GetChildren())
			{
				yield return child;
			}
			// The inlines come after the base children, in list order, so a walk of the tree
			// reaches them in that order.
			foreach (var inline in inlines)
			{
				yield return inline;
			}
		}

		public override ReportElement Clone()
		{
			var text = (TextObject)base.Clone();
			// The copy gets a new collection that it owns before the original's inlines are copied
			// into it.
			text.inlines = new ChildCollection<TextInline>(text);
			text.inlines.CloneFrom(inlines);
			return text;
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
