// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	public class BAEnumIDsClass : BAEnumIDs, IEnumIDs
	{
		private readonly List<int> m_ids = new List<int>();
		private int m_next;

		public void InitFromMetadata(IMetadata metadata, int oid, IFeatureClass featureClass)
		{
			throw new NotImplementedException("Standard-geography metadata comes with the report calculators.");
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
