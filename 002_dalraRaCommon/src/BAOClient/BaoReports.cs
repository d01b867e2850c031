
using System;
using System.Linq;
using dalraRa.Common;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAOClient
{
	/// <summary>Helpers of the online reports.</summary>
	public static class BaoReports
	{
		/// <summary>The formats named (pdf, xlsx, html, csv, zip; any case); other names and null give none.</summary>
		public static ReportFormats FormatFromString(string[] formats)
		{
			ReportFormats result = ReportFormats.Unknown;
			foreach (string name in formats ?? new string[0])
			{
				string known = Enum.GetNames(typeof(ReportFormats)).FirstOrDefault(n => string.Equals(n, (name ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
				if (known != null)
					result |= (ReportFormats)Enum.Parse(typeof(ReportFormats), known);
			}
			return result;
		}

		/// <summary>The names of the formats (pdf, xlsx, html, csv, zip), in that order.</summary>
		public static string[] FormatToString(ReportFormats formats)
		{
			return Enum.GetValues(typeof(ReportFormats)).Cast<ReportFormats>()
				.Where(f => f != ReportFormats.Unknown && (formats & f) == f)
				.Select(f => f.ToString().ToLowerInvariant()).ToArray();
		}

		/// <summary>The layer's features, or its selected features only when the settings say so.</summary>
		public static IFeatureCursor CreateFeatureCursor(IFeatureLayer layer, BoundariesSettings settings)
		{
			return Utilities.GetFeatureCursor((IDataset)layer, settings.SelectedFeaturesOnly, null);
		}
	}
}
