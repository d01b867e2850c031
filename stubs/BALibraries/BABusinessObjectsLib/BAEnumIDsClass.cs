// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): a list
// of object IDs.
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	public class BAEnumIDsClass : BAEnumIDs, IEnumIDs
	{
		private readonly List<int> m_ids = new List<int>();
		private int m_next;

		/// <summary>
		/// The IDs of the standard-geography areas that the layer's metadata lists for the feature:
		/// the Area elements of StdGeoLevels/Feature[@OID] (see MetadataValues.StdGeoLevelsMd).
		/// </summary>
		public void InitFromMetadata(IMetadata metadata, int oid, IFeatureClass featureClass)
		{
			Clear();
			var document = metadata.Metadata as XmlPropertySetClass;
			if (document == null)
				return;
			foreach (XElement area in document.Root.XPathSelectElements("StdGeoLevels/Feature[@OID='" + oid + "']/Area"))
				AddID((int)area.Attribute("OID"));
		}

		public void AddID(int id)
		{
			m_ids.Add(id);
		}

		public void Clear()
		{
			m_ids.Clear();
			m_next = 0;
		}

		/// <summary>The next ID, or -1 after the last.</summary>
		public int Next()
		{
			return m_next < m_ids.Count ? m_ids[m_next++] : -1;
		}

		public void Reset()
		{
			m_next = 0;
		}
	}
}
