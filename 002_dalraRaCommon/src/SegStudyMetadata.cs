
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace dalraRa.Common
{
	/// <summary>
	/// The metadata of a segmentation study folder: its reports and whether it has a table of
	/// contents. Each report is a sub-folder of the study (an analysis folder) whose report
	/// metadata is its ReportMetadata.xml.
	/// </summary>
	public class SegStudyMetadata : SessionParameters
	{
		public SegStudyMetadata()
		{
			SubReports = new List<SubReport>();
		}

		/// <summary>The study's folder; Serialize sets it to the folder written to.</summary>
		[XmlIgnore]
		public string FolderPath { get; set; }

		public bool GenerateContents { get; set; }

		[XmlArrayItem("SubReport")]
		public List<SubReport> SubReports { get; private set; }

		/// <summary>Writes metadata.xml into the folder.</summary>
		public void Serialize(string folderPath)
		{
			SegAnalysisMetadata.Write(this, folderPath);
			FolderPath = folderPath;
		}

		/// <summary>
		/// Points the tables of the study's reports at its folder: each report's tables are those
		/// of the report metadata in its sub-folder, by their paths there (none when it has no
		/// sub-folder or metadata, as a table of contents).
		/// </summary>
		public static void SetSubReportsTables(SegStudyMetadata study)
		{
			foreach (SubReport report in study.SubReports)
			{
				string folder = string.IsNullOrEmpty(report.FolderName) ? null : Path.Combine(study.FolderPath, report.FolderName);
				string file = folder == null ? null : Path.Combine(folder, SegAnalysisMetadata.ReportMetadataFileName);
				report.Tables = file == null || !File.Exists(file) ? new string[0]
					: ReportMetadata.DeserializeFromFile(file).Tables.Cast<BAInterfaces.IReportTableInfo>()
						.Select(t => Path.Combine(folder, t.FileName)).ToArray();
			}
		}
	}
}
