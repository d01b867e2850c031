using System;
using System.Drawing;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// An element with a style. The style properties are registered here, inherit from the parent
	/// (except the border) and may be set on any element; a style set on an element is kept as
	/// the element's local values of these properties.
	/// </summary>
	public class StyledElement : ReportElement
	{
		public static readonly ReportProperty BackColorProperty = Register("BackColor", typeof(Color), true);
		public static readonly ReportProperty ForeColorProperty = Register("ForeColor", typeof(Color), true);
		public static readonly ReportProperty FontFamilyProperty = Register("FontFamily", typeof(string), true);
		public static readonly ReportProperty FontSizeProperty = Register("FontSize", typeof(float), true);
		public static readonly ReportProperty IsBoldProperty = Register("IsBold", typeof(bool), true);
		public static readonly ReportProperty IsItalicProperty = Register("IsItalic", typeof(bool), true);
		public static readonly ReportProperty IsUnderlinedProperty = Register("IsUnderlined", typeof(bool), true);
		public static readonly ReportProperty BorderProperty = Register("Border", typeof(Thick), false);

		private static ReportProperty Register(string name, Type type, bool inherits)
		{
			return ReportProperty.Register(name, type, typeof(StyledElement), null, inherits ? PropertyOptions.Inherits : PropertyOptions.None);
		}

		public StyledElement()
		{
		}

		/// <summary>
		/// The element's own style; setting it replaces every style value set on the element.
		/// </summary>
		public Style LocalStyle
		{
			get { return GetStyle(this); }
			set { SetStyle(this, value); }
		}

		/// <summary>
		/// Replaces the style values set on the element by those of the style (none for null).
		/// </summary>
		public static void SetStyle(ReportElement element, Style style)
		{
			foreach (var property in Style.Properties)
			{
				element.ClearValue(property);
			}
			if (style != null)
			{
				foreach (var setter in style.Setters)
				{
					element.SetValue(setter.Property, setter.Value);
				}
			}
		}

		/// <summary>
		/// A new style holding the style values set on the element itself; empty when it has none.
		/// </summary>
		public static Style GetStyle(ReportElement element)
		{
			var style = new Style();
			foreach (var property in Style.Properties)
			{
				object value = element.GetLocalValue(property);
				if (value != ReportProperty.UnsetValue)
				{
					style.SetValue(property, value);
				}
			}
			return style;
		}

		/// <summary>
		/// The style a table cell names in OverrideStyle (css text), or null when it names none.
		/// </summary>
		public static Style GetOverrideStyle(ReportElement element)
		{
			var cell = element as TableCell;
			if (cell == null || string.IsNullOrEmpty(cell.OverrideStyle))
			{
				return null;
			}
			return new Style(cell.OverrideStyle);
		}
	}
}
