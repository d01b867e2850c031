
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
		/// <summary>The heading of the distance column: the measure and its units.</summary>
		public static string GetDistanceUnitsStringForLocatorReport(DistanceCalcType calcType, esriUnits units)
		{
			throw new NotImplementedException("Locator reports come with the report calculators.");
		}
	}
}
