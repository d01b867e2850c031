// Stand-in for the host GIS framework's geometry bag (stubs/ESRI.ArcGIS, see README): a list of
// geometries that can be walked as an IEnumGeometry.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geometry
{
	/// <summary>
	/// A list that is also its own IEnumGeometry cursor; Project only relabels each member's
	/// spatial reference rather than recomputing coordinates as the framework does.
	/// </summary>
	public class GeometryBagClass : GeometryBag, IEnumGeometry
	{
		private readonly List<IGeometry> m_geometries = new List<IGeometry>();
		private int m_next;

		public int GeometryCount { get { return m_geometries.Count; } }

		public IGeometry get_Geometry(int Index)
		{
			return m_geometries[Index];
		}

		public void AddGeometry(IGeometry inGeometry)
		{
			m_geometries.Add(inGeometry);
		}

		public IGeometry Next()
		{
			return m_next < m_geometries.Count ? m_geometries[m_next++] : null;
		}

		public void Reset()
		{
			m_next = 0;
		}

		public esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryBag; } }

		public IEnvelope Envelope
		{
			get
			{
				var envelope = new EnvelopeClass { SpatialReference = SpatialReference };
				foreach (IGeometry geometry in m_geometries)
					envelope.Union(geometry.Envelope);
				return envelope;
			}
		}

		public ISpatialReference SpatialReference { get; set; }

		public bool IsEmpty { get { return m_geometries.Count == 0; } }

		public void Project(ISpatialReference newReferenceSystem)
		{
			SpatialReference = newReferenceSystem;
			foreach (IGeometry geometry in m_geometries)
				geometry.Project(newReferenceSystem);
		}

		public void QueryEnvelope(IEnvelope outEnvelope)
		{
			Envelope.QueryEnvelope(outEnvelope);
		}

		public void SetEmpty()
		{
			m_geometries.Clear();
		}
	}
}
