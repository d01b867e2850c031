using System;
using System.Globalization;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Twips (1/20 point, 1/1440 inch), the unit of the layout.
	/// </summary>
	public static class Twips
	{
		public const int PerPoint = 20;
		public const int PerInch = 1440;

		/// <summary>
		/// Points text in invariant culture to twips, rounded: "12.5" gives 250.
		/// </summary>
		public static bool FromPtString(string s, out int twips)
		{
			double points;
			if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out points))
			{
				twips = (int)Math.Round(points * PerPoint);
				return true;
			}
			twips = 0;
			return false;
		}

		/// <summary>
		/// Twips as points text in invariant culture: 250 gives "12.5".
		/// </summary>
		public static string ToPtString(int twips)
		{
			return ((decimal)twips / PerPoint).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Twips to pixels at 96 dpi.
		/// </summary>
		public static double ToPx(int twips)
		{
			return twips * 96.0 / PerInch;
		}
	}
}
