// Stand-in for the host GIS framework's geometry engine (stubs/ESRI.ArcGIS, see README): converts the
// stand-in's geometries to and from NetTopologySuite, which does the computing.
using System;
using NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
	/// <summary>
	/// Converts geometries to NetTopologySuite and back: null or empty gives an empty collection, a
	/// polygon hands over its own object, and a bag converts part by part; on the way back, any
	/// non-point becomes a PolygonClass.
	/// </summary>
	internal static class NtsGeometry
	{
		internal static readonly GeometryFactory Factory = new GeometryFactory();

		internal static NetTopologySuite.Geometries.Geometry ToNts(IGeometry geometry)
		{
			if (geometry == null || geometry.IsEmpty)
				return Factory.CreateGeometryCollection();
			var polygon = geometry as PolygonClass;
			if (polygon != null)
				return polygon.Nts;
			var point = geometry as IPoint;
			if (point != null)
				return Factory.CreatePoint(new Coordinate(point.X, point.Y));
			var envelope = geometry as IEnvelope;
			if (envelope != null)
				return Factory.ToGeometry(new Envelope(envelope.XMin, envelope.XMax, envelope.YMin, envelope.YMax));
			var bag = geometry as IGeometryCollection;
			if (bag != null)
			{
				var parts = new NetTopologySuite.Geometries.Geometry[bag.GeometryCount];
				for (int i = 0; i < parts.Length; i++)
					parts[i] = ToNts(bag.get_Geometry(i));
				return Factory.BuildGeometry(parts);
			}
			throw new NotSupportedException("Geometry of type " + geometry.GeometryType + " is not supported.");
		}

		/// <summary>The stand-in geometry for a NetTopologySuite one: a point or a polygon.</summary>
		internal static IGeometry FromNts(NetTopologySuite.Geometries.Geometry geometry, ISpatialReference spatialReference)
		{
			var point = geometry as NetTopologySuite.Geometries.Point;
			if (point != null)
			{
				var result = new PointClass { SpatialReference = spatialReference };
				result.PutCoords(point.X, point.Y);
				return result;
			}
			return new PolygonClass(geometry) { SpatialReference = spatialReference };
		}

		internal static IEnvelope ToEnvelope(Envelope envelope, ISpatialReference spatialReference)
		{
			var result = new EnvelopeClass { SpatialReference = spatialReference };
			if (!envelope.IsNull)
				result.PutCoords(envelope.MinX, envelope.MinY, envelope.MaxX, envelope.MaxY);
			return result;
		}
	}
}
