using System.Globalization;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Number parsing in invariant culture, as report.xml stores numbers.
	/// </summary>
	internal static class Utilities
	{
		public static bool TryParse(string s, out float result)
		{
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}

		public static bool TryParse(string s, out double result)
		{
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}
	}
}
