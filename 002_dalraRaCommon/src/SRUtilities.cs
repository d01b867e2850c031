
using System;
using System.Globalization;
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

		/// <summary>
		/// An equidistant conic projection (WGS 1984, metres) centred on a geographic extent: the
		/// central meridian and the latitude of origin through its centre, the standard parallels a
		/// sixth of its height inside its top and bottom. zero is the central meridian in whole
		/// degrees, xDirection and yDirection are true when the centre lies east of Greenwich and north
		/// of the equator. Null for an extent that is empty or not in degrees. There is no projection
		/// engine here: the coordinate system is its name and well-known text.
		/// </summary>
		public static ISpatialReference CreateEquidistantConicCS(IEnvelope extent, out int zero, out bool xDirection, out bool yDirection)
		{
			double x = (extent.XMin + extent.XMax) / 2, y = (extent.YMin + extent.YMax) / 2, sixth = (extent.YMax - extent.YMin) / 6;
			zero = (int)Math.Round(x);
			xDirection = x >= 0;
			yDirection = y >= 0;
			if (extent.IsEmpty || extent.XMin < -180 || extent.XMax > 180 || extent.YMin < -90 || extent.YMax > 90)
			{
				return null;
			}
			string name = string.Format(CultureInfo.InvariantCulture, "Equidistant_Conic_{0:0.####}_{1:0.####}", x, y);
			string wkt = string.Format(CultureInfo.InvariantCulture, "PROJCS[\"{0}\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\","
				+ "SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],"
				+ "PROJECTION[\"Equidistant_Conic\"],PARAMETER[\"False_Easting\",0.0],PARAMETER[\"False_Northing\",0.0],"
				+ "PARAMETER[\"Central_Meridian\",{1}],PARAMETER[\"Standard_Parallel_1\",{2}],PARAMETER[\"Standard_Parallel_2\",{3}],"
				+ "PARAMETER[\"Latitude_Of_Origin\",{4}],UNIT[\"Meter\",1.0]]", name, x, extent.YMin + sixth, extent.YMax - sixth, y);
			return new SpatialReferenceClass { Name = name, WellKnownText = wkt };
		}
	}
}
