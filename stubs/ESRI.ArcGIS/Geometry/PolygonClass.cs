// Stand-in for the host GIS framework's polygon (stubs/ESRI.ArcGIS, see README): its rings are held
// and computed by NetTopologySuite.
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using NetTopologySuite.Densify;
using NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
	/// <summary>
	/// Wraps a NetTopologySuite geometry that each operation replaces; the vertex cache follows
	/// that reference.
	/// </summary>
	public class PolygonClass : Polygon, IArea, ITopologicalOperator2, ISegmentCollection, IPointCollection, IClone
	{
		private NetTopologySuite.Geometries.Geometry m_geometry;
		// The vertices of m_verticesOf, kept while the rings stay the same.
		private Coordinate[] m_vertices;
		private NetTopologySuite.Geometries.Geometry m_verticesOf;

		public PolygonClass()
			: this(NtsGeometry.Factory.CreatePolygon())
		{
		}

		internal PolygonClass(NetTopologySuite.Geometries.Geometry geometry)
		{
			m_geometry = geometry;
		}

		/// <summary>The rings as a NetTopologySuite polygon or multipolygon.</summary>
		internal NetTopologySuite.Geometries.Geometry Nts { get { return m_geometry; } }

		public esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolygon; } }

		public IEnvelope Envelope { get { return NtsGeometry.ToEnvelope(m_geometry.EnvelopeInternal, SpatialReference); } }

		public ISpatialReference SpatialReference { get; set; }

		public bool IsEmpty { get { return m_geometry.IsEmpty; } }

		/// <summary>
		/// Only relabels the spatial reference; the framework would reproject the rings.
		/// </summary>
		public void Project(ISpatialReference newReferenceSystem)
		{
			SpatialReference = newReferenceSystem;
		}

		public void QueryEnvelope(IEnvelope outEnvelope)
		{
			Envelope.QueryEnvelope(outEnvelope);
		}

		public void SetEmpty()
		{
			m_geometry = NtsGeometry.Factory.CreatePolygon();
		}

		/// <summary>
		/// maxDeviation is ignored; only the segment length drives NetTopologySuite's densifier.
		/// </summary>
		public void Densify(double maxSegmentLength, double maxDeviation)
		{
			if (maxSegmentLength > 0)
				m_geometry = Densifier.Densify(m_geometry, maxSegmentLength);
		}

		public double Area { get { return m_geometry.Area; } }

		public IPoint Centroid { get { return (IPoint)NtsGeometry.FromNts(m_geometry.Centroid, SpatialReference); } }

		public bool IsKnownSimple { get; set; }

		/// <summary>Makes the rings valid: fixes self-intersections and orders the rings.</summary>
		public void Simplify()
		{
			if (!m_geometry.IsValid)
				m_geometry = NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(m_geometry);
			IsKnownSimple = true;
		}

		/// <summary>
		/// resultDimension is ignored, unlike the framework: the result keeps whatever dimension
		/// NetTopologySuite returns, and any non-point is wrapped as a polygon.
		/// </summary>
		public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension)
		{
			return NtsGeometry.FromNts(m_geometry.Intersection(NtsGeometry.ToNts(other)), SpatialReference);
		}

		public IGeometry Union(IGeometry other)
		{
			return NtsGeometry.FromNts(m_geometry.Union(NtsGeometry.ToNts(other)), SpatialReference);
		}

		/// <summary>
		/// Parts that are not polygons are dropped before the union.
		/// </summary>
		public void ConstructUnion(IEnumGeometry geometries)
		{
			var parts = new System.Collections.Generic.List<NetTopologySuite.Geometries.Geometry>();
			geometries.Reset();
			for (IGeometry geometry = geometries.Next(); geometry != null; geometry = geometries.Next())
			{
				parts.Add(NtsGeometry.ToNts(geometry));
				if (SpatialReference == null)
					SpatialReference = geometry.SpatialReference;
			}
			m_geometry = parts.Count == 0 ? NtsGeometry.Factory.CreatePolygon()
				: NetTopologySuite.Operation.Union.CascadedPolygonUnion.Union(parts.Where(p => p is IPolygonal).ToArray());
			IsKnownSimple = false;
		}

		public void SetRectangle(IEnvelope inEnvelope)
		{
			m_geometry = NtsGeometry.ToNts(inEnvelope);
			SpatialReference = inEnvelope.SpatialReference;
		}

		public int PointCount { get { return m_geometry.NumPoints; } }

		public IPoint get_Point(int i)
		{
			if (m_verticesOf != m_geometry)
			{
				m_vertices = m_geometry.Coordinates;
				m_verticesOf = m_geometry;
			}
			return new PointClass { X = m_vertices[i].X, Y = m_vertices[i].Y, SpatialReference = SpatialReference };
		}

		public IClone Clone()
		{
			return new PolygonClass(m_geometry.Copy()) { SpatialReference = SpatialReference, IsKnownSimple = IsKnownSimple };
		}

		public void Assign(IClone src)
		{
			var polygon = (PolygonClass)src;
			m_geometry = polygon.m_geometry.Copy();
			SpatialReference = polygon.SpatialReference;
		}

		public bool IsEqual(IClone other)
		{
			var polygon = other as PolygonClass;
			return polygon != null && polygon.m_geometry.EqualsTopologically(m_geometry);
		}

		public bool IsIdentical(IClone other)
		{
			return ReferenceEquals(this, other);
		}
	}
}
