
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.BAOClient
{
	/// <summary>Writes boundaries as the JSON that the online report service takes.</summary>
	public class BoundariesBuilder
	{
		public BoundariesBuilder(BoundariesSettings settings, ISpatialReference spatialReference, bool generalize, object options)
		{
			throw new NotImplementedException("Online reports come with their issue.");
		}

		public void BeginArray(string name) { throw new NotImplementedException(); }
		public void Append(IFeatureLayer layer, BoundariesSettings settings) { throw new NotImplementedException(); }
		public void Append(IGeometry geometry, SortedList<string, string> fields, BoundariesSettings settings) { throw new NotImplementedException(); }
		public void EndArray() { throw new NotImplementedException(); }
		public Boundaries BuildBoundaries() { throw new NotImplementedException(); }
	}
}
