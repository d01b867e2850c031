
using System;
using System.Collections.Generic;

namespace dalraRa.Common.GEClient
{
	/// <summary>The online data service.</summary>
	public static class Geoenrichment
	{
		public static CountryInfo DefaultCountryInfo { get { throw NotYet(); } }
		public static string Domain { get { throw NotYet(); } }
		public static string GetCountryHierarchy { get { throw NotYet(); } }
		public static bool IsRunningInfographicReportsSupported { get { throw NotYet(); } }
		public static bool SupportSharedTemplates { get { throw NotYet(); } }

		/// <summary>The standard-geography areas that the query finds.</summary>
		public static IEnumerable<object> StandardGeographyQuery(StandardGeographyQueryParameters query) { throw NotYet(); }

		/// <summary>A query of standard-geography areas.</summary>
		public class StandardGeographyQueryParameters
		{
			public string DatasetID { get; set; }

			public static StandardGeographyQueryParameters StandardGeometriesParameters(string layerID, HashSet<string> ids) { throw NotYet(); }
		}

		private static Exception NotYet()
		{
			return new NotImplementedException("Online reports come with their issue.");
		}
	}
}
