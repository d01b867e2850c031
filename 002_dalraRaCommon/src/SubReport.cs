
using System.Xml.Serialization;

namespace dalraRa.Common
{
	/// <summary>
	/// A report of a segmentation study: its title and its sub-folder in the study.
	/// </summary>
	public class SubReport
	{
		public SubReport()
		{
			Tables = new string[0];
		}

		[XmlAttribute]
		public string Title { get; set; }

		[XmlAttribute]
		public string FolderName { get; set; }

		/// <summary>The paths of the report's tables (set by SegStudyMetadata.SetSubReportsTables).</summary>
		[XmlIgnore]
		public string[] Tables { get; set; }
	}
}
