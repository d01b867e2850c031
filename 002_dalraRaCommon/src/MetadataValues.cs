
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The roles of the fields of a boundary layer, as its metadata keeps them.
	/// </summary>
	public class MetadataValues
	{
		public MetadataValues(IFeatureClass featureClass)
		{
			throw new NotImplementedException("Layer metadata comes with the report builders.");
		}

		/// <summary>The field that names each boundary.</summary>
		public string NameField { get; private set; }

		/// <summary>The field that describes each ring.</summary>
		public string RingDescField { get; private set; }

		/// <summary>
		/// The metadata of a standard-geography layer: which standard-geography areas each of its
		/// features covers.
		/// </summary>
		public class StdGeoLevelsMd
		{
			/// <summary>True when the areas are of the local dataset.</summary>
			public bool IsLocal { get; set; }

			/// <summary>The dataset layer of the standard geography.</summary>
			public string DSLayerID { get; set; }

			public string MetadataVersion { get; set; }

			public int GetCount()
			{
				throw new NotImplementedException("Standard geographies come with the report calculators.");
			}

			/// <summary>The areas that the feature of the object ID covers.</summary>
			public IEnumerable<StdGeoLevelValue> GetValuesByKey(string oid)
			{
				throw new NotImplementedException("Standard geographies come with the report calculators.");
			}
		}

		/// <summary>A standard-geography area that a feature covers.</summary>
		public class StdGeoLevelValue
		{
			/// <summary>The object ID of the area in its layer.</summary>
			public int? OidGL { get; set; }
		}
	}
}
