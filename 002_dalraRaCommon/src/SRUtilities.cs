
using System;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
	/// <summary>
	/// Coordinate systems for maps and analyses.
	/// </summary>
	public static class SRUtilities
	{
		/// <summary>The coordinate system of the dataset's data, or a geographic one when there is no dataset.</summary>
		public static ISpatialReference CreateDefaultSR(object dataset)
		{
			throw new NotImplementedException("Coordinate systems come with the online reports.");
		}

		/// <summary>An equidistant conic projection centred on the extent.</summary>
		public static ISpatialReference CreateEquidistantConicCS(IEnvelope extent, out int zero, out bool xDirection, out bool yDirection)
		{
			throw new NotImplementedException("Map projections come with the map series calculator.");
		}
	}
}
