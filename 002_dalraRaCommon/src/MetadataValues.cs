
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The roles of the fields of a boundary layer, as its metadata keeps them.
	/// </summary>
	public class MetadataValues
	{
		/// <summary>The path of the element of layer metadata that the product writes the field roles on.</summary>
		public const string LayerInfoPath = "dalraRa/LayerInfo";

		/// <summary>
		/// The field roles that the feature class's metadata keeps as attributes NameField and
		/// RingDescField of its element dalraRa/LayerInfo; null for a role it does not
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
		/// features covers. It is the StdGeoLevels element of the layer's metadata:
		/// &lt;StdGeoLevels IsLocal="true" DSLayerID="BlockGroups" Version="10.1"&gt;
		///   &lt;Feature OID="0"&gt;&lt;Area OID="3"/&gt;&lt;Area OID="4"/&gt;&lt;/Feature&gt; ...&lt;/StdGeoLevels&gt;
		/// </summary>
		public class StdGeoLevelsMd
		{
			private readonly XElement m_element;

			public StdGeoLevelsMd(XElement element)
			{
				m_element = element;
				IsLocal = (bool?)element.Attribute("IsLocal") ?? false;
				DSLayerID = (string)element.Attribute("DSLayerID") ?? "";
				MetadataVersion = (string)element.Attribute("Version") ?? "";
			}

			/// <summary>True when the areas are of the local dataset.</summary>
			public bool IsLocal { get; set; }

			/// <summary>The dataset layer of the standard geography.</summary>
			public string DSLayerID { get; set; }

			public string MetadataVersion { get; set; }

			/// <summary>The number of areas that the features cover, all features together.</summary>
			public int GetCount()
			{
				return m_element.Elements("Feature").Elements("Area").Count();
			}

			/// <summary>The areas that the feature of the object ID covers.</summary>
			public IEnumerable<StdGeoLevelValue> GetValuesByKey(string oid)
			{
				return m_element.Elements("Feature").Where(f => (string)f.Attribute("OID") == oid).Elements("Area")
					.Select(a => new StdGeoLevelValue { OidGL = (int?)a.Attribute("OID") }).ToList();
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
