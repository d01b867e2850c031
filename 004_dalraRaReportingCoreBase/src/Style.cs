/*
 * Turns css-like declaration text into one typed setter per style property and writes such setters
 * back as css text. The constructor splits the text on semicolons, lowercases each name and passes
 * name and value to ParseDeclaration. ParseDeclaration converts colors, font sizes, font flags and
 * borders through the nullable properties, and those properties store values through SetValue.
 * Because SetValue replaces an existing setter, a later declaration overrides an earlier one, and
 * a border side edits the border already read. Font sizes are kept in points and borders in twips.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A set of style values in the css form report.xml keeps them in, for example
	/// "font-family:Arial; font-size:10pt; font-weight:bold; color:#000000; background-color:#FFFF00;
	/// border:1pt solid". Unknown declarations are ignored.
	/// </summary>
	public class Style
	{
		/// <summary>
		/// Filled on the first read of Properties and reused after that.
		/// </summary>
		private static ReportProperty[] properties;
		/// <summary>
		/// Holds at most one setter per property, because every write goes through SetValue.
		/// </summary>
		private readonly List<Setter> setters = new List<Setter>();

		public Style()
		{
		}

		public Style(string css)
		{
			if (string.IsNullOrEmpty(css))
			{
				return;
			}
			// Pieces without a colon are skipped, such as the empty piece after a trailing
			// semicolon.
			foreach (string declaration in css.Split(';'))
			{
				int colon = declaration.IndexOf(':');
				if (colon < 0)
				{
					continue;
				}
				string name = declaration.Substring(0, colon).Trim().ToLowerInvariant();
				// Only the first colon splits the name from the value, so the value may itself
				// contain colons.
				string value = declaration.Substring(colon + 1).Trim();
				ParseDeclaration(name, value);
			}
		}

		/// <summary>
		/// The properties a style can set, all registered by StyledElement.
		/// </summary>
		public static IEnumerable<ReportProperty> Properties
		{
			get
			{
				return properties ?? (properties = new[]
				{
					StyledElement.FontFamilyProperty, StyledElement.FontSizeProperty, StyledElement.IsBoldProperty,
					StyledElement.IsItalicProperty, StyledElement.IsUnderlinedProperty, StyledElement.ForeColorProperty,
					StyledElement.BackColorProperty, StyledElement.BorderProperty,
				});
			}
		}

		public IEnumerable<Setter> Setters
		{
			get { return setters; }
		}

		public bool IsEmpty
		{
			get { return setters.Count == 0; }
		}

		public object GetValue(ReportProperty property)
		{
			var setter = setters.Find(s => s.Property == property);
			return setter != null ? setter.Value : null;
		}

		/// <summary>
		/// Sets a value; null removes it.
		/// </summary>
		public void SetValue(ReportProperty property, object value)
		{
			// A null value removes the setter, so reading that property then gives null again
			// rather than a stored null.
			int index = setters.FindIndex(s => s.Property == property);
			if (value == null)
			{
				if (index >= 0)
				{
					setters.RemoveAt(index);
				}
			}
			else if (index >= 0)
			{
				// Changes the existing Setter object in place, so Clone must build new Setter
				// objects to keep a copy independent of the original.
				setters[index].Value = value;
			}
			else
			{
				setters.Add(new Setter(property, value));
			}
		}

		public Color? BackColor
		{
			get { return (Color?)GetValue(StyledElement.BackColorProperty); }
			set { SetValue(StyledElement.BackColorProperty, value); }
		}

		public Color? ForeColor
		{
			get { return (Color?)GetValue(StyledElement.ForeColorProperty); }
			set { SetValue(StyledElement.ForeColorProperty, value); }
		}

		public string FontFamilyName
		{
			get { return (string)GetValue(StyledElement.FontFamilyProperty); }
			set { SetValue(StyledElement.FontFamilyProperty, value); }
		}

		public float? FontSize
		{
			get { return (float?)GetValue(StyledElement.FontSizeProperty); }
			set { SetValue(StyledElement.FontSizeProperty, value); }
		}

		public bool? Bold
		{
			get { return (bool?)GetValue(StyledElement.IsBoldProperty); }
			set { SetValue(StyledElement.IsBoldProperty, value); }
		}

		public bool? Italic
		{
			get { return (bool?)GetValue(StyledElement.IsItalicProperty); }
			set { SetValue(StyledElement.IsItalicProperty, value); }
		}

		public bool? Underline
		{
			get { return (bool?)GetValue(StyledElement.IsUnderlinedProperty); }
			set { SetValue(StyledElement.IsUnderlinedProperty, value); }
		}

		/// <summary>
		/// Border widths in twips.
		/// </summary>
		public Thick? Border
		{
			get { return (Thick?)GetValue(StyledElement.BorderProperty); }
			set { SetValue(StyledElement.BorderProperty, value); }
		}

		public Style Clone()
		{
			var style = new Style();
			foreach (var setter in setters)
			{
				style.setters.Add(new Setter(setter.Property, setter.Value));
			}
			return style;
		}

		private void ParseDeclaration(string name, string value)
		{
			Color color;
			switch (name)
			{
				case "background-color":
				case "background":
					// A color that cannot be read leaves any earlier value in place.
					if (ColorFromString(value, out color)) BackColor = color;
					break;
				case "color":
					if (ColorFromString(value, out color)) ForeColor = color;
					break;
				case "font-family":
					// Quotes are stripped: "'Times New Roman'" gives Times New Roman.
					FontFamilyName = value.Trim('\'', '"', ' ');
					break;
				case "font-size":
					float size;
					// "12px" is stored as 9 points.
					if (TryParseLength(value, out size)) FontSize = size;
					break;
				case "font-weight":
					int weight;
					// Any other value stores false rather than leaving the property unset, so
					// "normal" still overrides an inherited bold. For example, "700" gives true
					// and "lighter" gives false.
					Bold = value.Equals("bold", StringComparison.OrdinalIgnoreCase) || value.Equals("bolder", StringComparison.OrdinalIgnoreCase)
						|| (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out weight) && weight >= 600);
					break;
				case "font-style":
					Italic = value.Equals("italic", StringComparison.OrdinalIgnoreCase) || value.Equals("oblique", StringComparison.OrdinalIgnoreCase);
					break;
				case "text-decoration":
					// This is a substring test, so "underline overline" gives true and "none"
					// gives false.
					Underline = value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) >= 0;
					break;
				case "border":
				case "border-left":
				case "border-top":
				case "border-right":
				case "border-bottom":
					ParseBorder(name, value);
					break;
			}
		}

		/// <summary>
		/// "[width] [style] [color]": the width is in points unless it has a px unit; a missing
		/// width or the style none gives 0.
		/// </summary>
		private void ParseBorder(string name, string value)
		{
			// Widths become twips at 20 per point. "1.5pt solid" gives 30, and "2px" gives 1.5pt,
			// which is also 30. If several widths are given, the last one wins.
			int twips = 0;
			bool none = false;
			foreach (string part in value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				float width;
				if (part.Equals("none", StringComparison.OrdinalIgnoreCase) || part.Equals("hidden", StringComparison.OrdinalIgnoreCase))
				{
					none = true;
				}
				else if (char.IsDigit(part[0]) || part[0] == '.')
				{
					if (TryParseLength(part, out width)) twips = (int)Math.Round(width * 20);
				}
			}
			// none or hidden zeroes the width in any token order, so "none 3pt" still gives 0.
			if (none)
			{
				twips = 0;
			}
			// Starting from the current border lets "border-top" after "border" change only the
			// top. The edited copy is stored back at the end.
			Thick border = Border ?? new Thick(0);
			switch (name)
			{
				case "border":
					border = new Thick(twips);
					break;
				case "border-left":
					border.Left = twips;
					break;
				case "border-top":
					border.Top = twips;
					break;
				case "border-right":
					border.Right = twips;
					break;
				case "border-bottom":
					border.Bottom = twips;
					break;
			}
			Border = border;
		}

		/// <summary>
		/// A length in points: "10pt", "10" or "12px" (pixels at 96 dpi).
		/// </summary>
		private static bool TryParseLength(string value, out float points)
		{
			// Lowercasing lets "10PT" parse. A bare number is taken as points, and 0.75 converts
			// pixels at 96 dpi to points.
			value = value.Trim().ToLowerInvariant();
			float factor = 1;
			if (value.EndsWith("pt"))
			{
				value = value.Substring(0, value.Length - 2);
			}
			else if (value.EndsWith("px"))
			{
				value = value.Substring(0, value.Length - 2);
				factor = 0.75f;
			}
			// The invariant culture means "10.5" parses the same on every locale, while "10,5"
			// fails.
			if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out points))
			{
				points *= factor;
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			var parts = new List<string>();
			if (FontFamilyName != null) parts.Add("font-family:" + FontFamilyName);
			// "0.##" drops trailing zeros: 10 is written as "10pt" and 10.5 as "10.5pt".
			if (FontSize.HasValue) parts.Add("font-size:" + FontSize.Value.ToString("0.##", CultureInfo.InvariantCulture) + "pt");
			if (Bold.HasValue) parts.Add("font-weight:" + (Bold.Value ? "bold" : "normal"));
			if (Italic.HasValue) parts.Add("font-style:" + (Italic.Value ? "italic" : "normal"));
			if (Underline.HasValue) parts.Add("text-decoration:" + (Underline.Value ? "underline" : "none"));
			if (ForeColor.HasValue) parts.Add("color:" + ColorToString(ForeColor.Value));
			if (BackColor.HasValue) parts.Add("background-color:" + ColorToString(BackColor.Value));
			if (Border.HasValue)
			{
				Thick t = Border.Value;
				// Equal sides collapse into the shorthand, and all zero gives "border:none".
				// Otherwise zero sides are left out; reading the text back starts from zero, so
				// the same border results.
				if (t.Left == t.Top && t.Top == t.Right && t.Right == t.Bottom)
				{
					parts.Add("border:" + BorderToString(t.Left));
				}
				else
				{
					if (t.Left != 0) parts.Add("border-left:" + BorderToString(t.Left));
					if (t.Top != 0) parts.Add("border-top:" + BorderToString(t.Top));
					if (t.Right != 0) parts.Add("border-right:" + BorderToString(t.Right));
					if (t.Bottom != 0) parts.Add("border-bottom:" + BorderToString(t.Bottom));
				}
			}
			return string.Join("; ", parts.ToArray());
		}

		private static string BorderToString(int twips)
		{
			return twips == 0 ? "none" : Twips.ToPtString(twips) + "pt solid";
		}

		/// <summary>
		/// Reads "#RRGGBB", "#RGB", "#AARRGGBB", "rgb(r,g,b)", "transparent" or a color name.
		/// Colors are returned as plain ARGB values. Gives false (and Color.Empty) for anything else.
		/// </summary>
		public static bool ColorFromString(string s, out Color color)
		{
			color = Color.Empty;
			if (string.IsNullOrEmpty(s))
			{
				return false;
			}
			s = s.Trim();
			try
			{
				if (s.Equals("transparent", StringComparison.OrdinalIgnoreCase))
				{
					// Reads as white with alpha 0; ColorToString writes any zero-alpha color back
					// as "transparent".
					color = Color.FromArgb(0, 255, 255, 255);
					return true;
				}
				if (s.StartsWith("#"))
				{
					string hex = s.Substring(1);
					if (hex.Length == 3)
					{
						// "#f80" expands to "ff8800".
						hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
					}
					if (hex.Length != 6 && hex.Length != 8)
					{
						return false;
					}
					// Bad hex digits throw FormatException, which is caught below and gives false.
					// Eight digits are read as AARRGGBB, while six digits get full alpha, so
					// "#FF0000" becomes 0xFFFF0000.
					uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					if (hex.Length == 6)
					{
						argb |= 0xFF000000;
					}
					// Values with alpha of 128 or more exceed int.MaxValue, hence the unchecked
					// cast.
					color = Color.FromArgb(unchecked((int)argb));
					return true;
				}
				if (s.StartsWith("rgb", StringComparison.OrdinalIgnoreCase))
				{
					// Expects "rgb(255, 0, 0)". "rgba(...)" also reaches this branch but has four
					// parts and is refused. A part outside 0 to 255 makes FromArgb throw
					// ArgumentException, and a non-integer part throws FormatException; both give
					// false.
					int open = s.IndexOf('('), close = s.IndexOf(')');
					if (open < 0 || close < open)
					{
						return false;
					}
					int[] c = s.Substring(open + 1, close - open - 1).Split(',')
						.Select(p => int.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
					if (c.Length != 3)
					{
						return false;
					}
					color = Color.FromArgb(c[0], c[1], c[2]);
					return true;
				}
				Color named = Color.FromName(s);
				if (named.IsKnownColor)
				{
					// Rebuilding from the ARGB value drops the name, so the result equals the same
					// color read from hex.
					color = Color.FromArgb(named.ToArgb());
					return true;
				}
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}
			catch (ArgumentException)
			{
			}
			return false;
		}

		/// <summary>
		/// "#RRGGBB", "transparent" for a fully transparent color, "#AARRGGBB" for other alphas.
		/// </summary>
		public static string ColorToString(Color color)
		{
			// Any zero alpha is written as "transparent", whatever its RGB part.
			if (color.A == 0)
			{
				return "transparent";
			}
			if (color.A == 255)
			{
				// The mask drops the alpha byte, and X6 pads to six digits, so opaque red is
				// written "#FF0000".
				return "#" + (color.ToArgb() & 0xFFFFFF).ToString("X6", CultureInfo.InvariantCulture);
			}
			// Other alphas keep all eight digits; for example, alpha 128 red is written
			// "#80FF0000".
			return "#" + color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
		}
	}
}
