
using System;
using BAInterfaces;

namespace dalraRa.BAOClient
{
	/// <summary>Boundaries that are standard-geography areas, named by their IDs.</summary>
	public class StdGeoLevelBoundaries : Boundaries
	{
		public string DatasetID { get; set; }
		public string LayerID { get; set; }
		public string[] GeographyIDs { get; set; }

		/// <summary>The standard-geography areas of the boundaries; null when they are no standard geography.</summary>
		public static StdGeoLevelBoundaries Create(IBoundaryInfo boundaryInfo)
		{
			throw new NotImplementedException("Online reports come with their issue.");
		}
	}
}
