
using System;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
	/// <summary>
	/// Coordinate systems for maps and analyses.
	/// </summary>
	public static class SRUtilities
	{
		/// <summary>
		/// The coordinate system that shapes are given in when no map gives one: geographic WGS 1984
		/// (code 4326), that of the online services.
		/// </summary>
		public static ISpatialReference CreateDefaultSR(object dataset)
		{
			return new SpatialReferenceClass { Name = "GCS_WGS_1984", FactoryCode = 4326 };
		}

		/// <summary>An equidistant conic projection centred on the extent.</summary>
		public static ISpatialReference CreateEquidistantConicCS(IEnvelope extent, out int zero, out bool xDirection, out bool yDirection)
		{
			throw new NotImplementedException("Map projections come with the map series calculator.");
		}
	}
}
