/*
 * Converts report styling into Crystal report object settings. ApplyStyle copies each set style
 * value onto a text or field object. Colours pass through ColorToCrystal, which puts blue in the
 * high byte and red in the low byte.
 */
using ESRI.ArcGIS.Geodatabase;
using System.Drawing;

namespace dalraRa.ReportingRuntime
{
	public static class CrystalUtilities
	{
		/// <summary>
		/// Only text and field objects are styled, and other objects are left untouched. A null
		/// style property leaves that object's current setting unchanged.
		/// </summary>
		internal static void ApplyStyle(CRAXDRT.IReportObject reportObject, dalraRa.ReportingCoreBase.Style style)
		{
			CRAXDRT.ITextObject textObject;
			CRAXDRT.IFieldObject fieldObject;
			if (reportObject is CRAXDRT.ITextObject)
			{
				textObject = (CRAXDRT.ITextObject)reportObject;

				if (style.BackColor != null)
					textObject.BackColor = ColorToCrystal(style.BackColor.Value);
				if (style.Bold != null)
					textObject.Font.Bold = style.Bold.Value;
				if (style.FontFamilyName != null)
					textObject.Font.Name = style.FontFamilyName;
				if (style.FontSize != null)
					textObject.Font.Size = (decimal)style.FontSize.Value;
				if (style.ForeColor != null)
					textObject.TextColor = ColorToCrystal(style.ForeColor.Value);
				if (style.Italic != null)
					textObject.Font.Italic = style.Italic.Value;
				if (style.Underline != null)
					textObject.Font.Underline = style.Underline.Value;
			}
			else if (reportObject is CRAXDRT.IFieldObject)
			{
				fieldObject = (CRAXDRT.IFieldObject)reportObject;

				if (style.BackColor != null)
					fieldObject.BackColor = ColorToCrystal(style.BackColor.Value);
				if (style.Bold != null)
					fieldObject.Font.Bold = style.Bold.Value;
				if (style.FontFamilyName != null)
					fieldObject.Font.Name = style.FontFamilyName;
				if (style.FontSize != null)
					fieldObject.Font.Size = (decimal)style.FontSize.Value;
				if (style.ForeColor != null)
					fieldObject.TextColor = ColorToCrystal(style.ForeColor.Value);
				if (style.Italic != null)
					fieldObject.Font.Italic = style.Italic.Value;
				if (style.Underline != null)
					fieldObject.Font.Underline = style.Underline.Value;
			}
		}

		internal static uint ColorToCrystal(System.Int32 color)
		{
			// The input is read as 0xRRGGBB, and red and blue are swapped, so 0x112233 becomes
			// 0x332211. The top byte, such as alpha, is dropped.
			return (uint)((color & 0x00FF0000) >> 16) | (uint)(color & 0x00FF00) | (uint)((color & 0x0000FF) << 16);
		}

		internal static uint ColorToCrystal(System.Drawing.Color color)
		{
			// Red fills bits 0 to 7, green bits 8 to 15 and blue bits 16 to 23, so pure red
			// (255,0,0) gives 0x0000FF. Alpha is ignored.
			return color.R | ((uint)color.G << 8) | ((uint)color.B << 16);
		}

	}
}
