
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using dalraRa.BAOClient;
using dalraRa.Common.GEClient.ArcGISOnline;
using dalraRa.Common.Portal;

namespace dalraRa.Common.GEClient
{
	/// <summary>
	/// The online data and report service. Its address is the global property GeoenrichmentUrl, or
	/// the portal's address when that is not set; with OnlineTasksUseAltURL it is OnlineTasksAltURL.
	/// </summary>
	public static class Geoenrichment
	{
		/// <summary>The country of the global property DefaultGeoenrichmentCountry.</summary>
		public static CountryInfo DefaultCountryInfo
		{
			get { return new CountryInfo { id = GlobalProperties.DefaultGeoenrichmentCountry }; }
		}

		public static string Domain
		{
			get
			{
				return GlobalProperties.OnlineTasksUseAltURL
					? GlobalProperties.Get("OnlineTasksAltURL", "")
					: GlobalProperties.Get("GeoenrichmentUrl", AGOUtilities.Portal);
			}
		}

		/// <summary>The geography hierarchy of the default country (global property GeoenrichmentHierarchy, default census).</summary>
		public static string GetCountryHierarchy
		{
			get { return GlobalProperties.Get("GeoenrichmentHierarchy", "census"); }
		}

		/// <summary>True when infographic report templates are run (global property InfographicReportsSupported, default false).</summary>
		public static bool IsRunningInfographicReportsSupported
		{
			get { return bool.Parse(GlobalProperties.Get("InfographicReportsSupported", "false")); }
		}

		/// <summary>True when templates shared on the portal are offered (global property SupportSharedTemplates, default true).</summary>
		public static bool SupportSharedTemplates
		{
			get { return bool.Parse(GlobalProperties.Get("SupportSharedTemplates", "true")); }
		}

		/// <summary>The standard-geography areas that the query finds, as features (attribute dictionaries).</summary>
		public static IEnumerable<object> StandardGeographyQuery(StandardGeographyQueryParameters query)
		{
			NameValueCollection parameters = CreateParameters("json");
			parameters.Add("sourceCountry", query.DatasetID);
			parameters.Add("geographyLayers", Json.Serialize(new[] { query.LayerID }));
			parameters.Add("geographyIDs", Json.Serialize(query.GeographyIDs));
			parameters.Add("returnGeometry", "false");
			var answer = Json.Deserialize<QueryResult>(Connection.GetResponseAsync(GetUri("StandardGeographyQuery/execute"), parameters).GetAwaiter().GetResult());
			return answer.results.SelectMany(r => r.value.features).Select(f => (object)f.attributes).ToList();
		}

		/// <summary>The address of a call of the service, e.g. "Geoenrichment/Reports/US".</summary>
		internal static Uri GetUri(string path)
		{
			return new Uri(new Uri(Connection.WithSlash(Domain)), path);
		}

		/// <summary>The format of the answer and, when the service takes one, the token.</summary>
		internal static NameValueCollection CreateParameters(string format)
		{
			var info = new ArcGISOnlineInfo();
			var parameters = new NameValueCollection { { "f", format } };
			if (info.UseToken)
				parameters.Add("token", info.Token);
			return parameters;
		}

		/// <summary>A query of standard-geography areas.</summary>
		public class StandardGeographyQueryParameters
		{
			/// <summary>The country (or dataset) of the areas.</summary>
			public string DatasetID { get; set; }
			public string LayerID { get; set; }
			public string[] GeographyIDs { get; set; }

			/// <summary>The areas of the layer that have the IDs.</summary>
			public static StandardGeographyQueryParameters StandardGeometriesParameters(string layerID, HashSet<string> ids)
			{
				return new StandardGeographyQueryParameters { LayerID = layerID, GeographyIDs = ids.ToArray() };
			}
		}

		private class QueryResult
		{
			public ResultValue[] results { get; set; }
		}

		private class ResultValue
		{
			public FeatureSet value { get; set; }
		}

		private class FeatureSet
		{
			public Feature[] features { get; set; }
		}

		private class Feature
		{
			public Dictionary<string, object> attributes { get; set; }
		}
	}
}
