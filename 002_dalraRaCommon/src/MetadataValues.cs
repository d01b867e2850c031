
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
		/// <summary>The path of the element of layer metadata that the product writes the field roles on.</summary>
		public const string LayerInfoPath = "Esri/BusinessAnalyst/LayerInfo";

		/// <summary>
		/// The field roles that the feature class's metadata keeps as attributes NameField and
		/// RingDescField of its element Esri/BusinessAnalyst/LayerInfo; null for a role it does not
		/// name (or when the class keeps no metadata).
		/// </summary>
		public MetadataValues(IFeatureClass featureClass)
		{
			var metadata = featureClass as IMetadata;
			var xml = metadata == null ? null : metadata.Metadata as IXmlPropertySet2;
			if (xml != null)
			{
				NameField = GetAttribute(xml, "NameField");
				RingDescField = GetAttribute(xml, "RingDescField");
			}
		}

		private static string GetAttribute(IXmlPropertySet2 xml, string attribute)
		{
			object values;
			xml.GetAttribute(LayerInfoPath, attribute, out values);
			var array = values as Array;
			return array != null && array.Length > 0 ? array.GetValue(0) as string : null;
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
