
using System;
using dalraRa.Shared;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// Texts of the locator reports.
	/// </summary>
	public static class LocatorUtilities
	{
		/// <summary>
		/// The heading of the distance column: "Minutes" for travel times, else the units' name
		/// (esriMiles gives "Miles", esriNauticalMiles "Nautical Miles").
		/// </summary>
		public static string GetDistanceUnitsStringForLocatorReport(DistanceCalcType calcType, esriUnits units)
		{
			if (calcType == DistanceCalcType.dctTravelTime)
			{
				return "Minutes";
			}
			string name = units.ToString();
			name = name.StartsWith("esri") ? name.Substring(4) : name;
			return System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
		}
	}
}
