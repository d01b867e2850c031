
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace dalraRa.Common
{
	/// <summary>
	/// A segmentation profile: the clusters (segments) with their counts and volumes. Its file is
	/// &lt;Profile&gt;&lt;Cluster ID="1" VolumeInfo="120" /&gt;...&lt;/Profile&gt;.
	/// </summary>
	[XmlRoot("Profile")]
	public class ProfileDataClass
	{
		public ProfileDataClass()
		{
			Clusters = new ArrayList();
		}

		/// <summary>The clusters (ClusterDataClass).</summary>
		[XmlElement("Cluster", typeof(ClusterDataClass))]
		public ArrayList Clusters { get; set; }

		/// <summary>Reads a profile file.</summary>
		public static ProfileDataClass DeserializeFromFile(string path)
		{
			using (var reader = new StreamReader(path))
			{
				return (ProfileDataClass)new XmlSerializer(typeof(ProfileDataClass)).Deserialize(reader);
			}
		}

		/// <summary>A cluster of a profile.</summary>
		public class ClusterDataClass
		{
			[XmlAttribute]
			public string ID { get; set; }

			[XmlAttribute]
			public double VolumeInfo { get; set; }
		}
	}
}
