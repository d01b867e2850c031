
using System;
using System.Collections;

namespace dalraRa.Common
{
	/// <summary>
	/// A segmentation profile: the clusters (segments) with their counts and volumes.
	/// </summary>
	public class ProfileDataClass
	{
		public ProfileDataClass()
		{
			Clusters = new ArrayList();
		}

		/// <summary>The clusters (ClusterDataClass).</summary>
		public ArrayList Clusters { get; set; }

		public static ProfileDataClass DeserializeFromFile(string path)
		{
			throw new NotImplementedException("Segmentation profiles come with the report calculators.");
		}

		/// <summary>A cluster of a profile.</summary>
		public class ClusterDataClass
		{
			public string ID { get; set; }

			public double VolumeInfo { get; set; }
		}
	}
}
