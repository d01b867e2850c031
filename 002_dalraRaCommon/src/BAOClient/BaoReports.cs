
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAOClient
{
	/// <summary>Helpers of the online reports.</summary>
	public static class BaoReports
	{
		public static ReportFormats FormatFromString(string[] formats) { throw new NotImplementedException("Online reports come with their issue."); }
		public static string[] FormatToString(ReportFormats formats) { throw new NotImplementedException("Online reports come with their issue."); }
		public static IFeatureCursor CreateFeatureCursor(IFeatureLayer layer, BoundariesSettings settings) { throw new NotImplementedException("Online reports come with their issue."); }
	}
}
