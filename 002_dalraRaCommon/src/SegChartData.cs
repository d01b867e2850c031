
using System.IO;
using System.Xml.Serialization;

namespace dalraRa.Common
{
	/// <summary>
	/// The data of a segmentation chart: the target profiles and the base profile. Its file is
	/// &lt;SegChartData&gt;&lt;PreviewData&gt;&lt;Profiles&gt;&lt;Profile&gt;...&lt;/Profile&gt;&lt;/Profiles&gt;
	/// &lt;BaseProfile&gt;...&lt;/BaseProfile&gt;&lt;/PreviewData&gt;&lt;/SegChartData&gt;, each profile
	/// as in a profile file.
	/// </summary>
	public class SegChartData
	{
		public SegChartData()
		{
			PreviewData = new PreviewDataClass();
		}

		public PreviewDataClass PreviewData { get; set; }

		/// <summary>Reads a chart data file.</summary>
		public static SegChartData DeserializeFromFile(string path)
		{
			using (var reader = new StreamReader(path))
			{
				return (SegChartData)new XmlSerializer(typeof(SegChartData)).Deserialize(reader);
			}
		}

		/// <summary>Writes the chart data file, replacing one that is there.</summary>
		public void SerializeToFile(string path)
		{
			using (var writer = new StreamWriter(path))
			{
				new XmlSerializer(typeof(SegChartData)).Serialize(writer, this);
			}
		}

		public class PreviewDataClass
		{
			[XmlArrayItem("Profile")]
			public ProfileDataClass[] Profiles { get; set; }

			public ProfileDataClass BaseProfile { get; set; }
		}
	}
}
