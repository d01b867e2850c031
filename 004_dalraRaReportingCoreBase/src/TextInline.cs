namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A piece of the text of a text object. Bold, italic and underline are the style properties
	/// of StyledElement, so an inline inherits them from the cell.
	/// </summary>
	public abstract class TextInline : ReportElement
	{
		public bool IsBold
		{
			get { return (bool?)GetValue(StyledElement.IsBoldProperty) ?? false; }
			set { SetValue(StyledElement.IsBoldProperty, Boxes.Box(value)); }
		}

		public bool IsItalic
		{
			get { return (bool?)GetValue(StyledElement.IsItalicProperty) ?? false; }
			set { SetValue(StyledElement.IsItalicProperty, Boxes.Box(value)); }
		}

		public bool IsUnderlined
		{
			get { return (bool?)GetValue(StyledElement.IsUnderlinedProperty) ?? false; }
			set { SetValue(StyledElement.IsUnderlinedProperty, Boxes.Box(value)); }
		}

		/// <summary>
		/// The plain text of the inline; empty unless a subclass has text.
		/// </summary>
		public virtual string GetPlainText()
		{
			return "";
		}
	}
}
