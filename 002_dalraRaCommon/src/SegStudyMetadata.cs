
using System;
using System.Collections.Generic;

namespace dalraRa.Common
{
	/// <summary>
	/// The metadata of a segmentation study folder: its reports and whether it has a table of
	/// contents.
	/// </summary>
	public class SegStudyMetadata : SessionParameters
	{
		public SegStudyMetadata()
		{
			SubReports = new List<SubReport>();
		}

		public string FolderPath { get; set; }

		public bool GenerateContents { get; set; }

		public List<SubReport> SubReports { get; private set; }

		/// <summary>Writes metadata.xml into the folder.</summary>
		public void Serialize(string folderPath)
		{
			throw new NotImplementedException("Segmentation metadata comes with the report calculators.");
		}

		/// <summary>Points the tables of the study's reports at its folder.</summary>
		public static void SetSubReportsTables(SegStudyMetadata study)
		{
			throw new NotImplementedException("Segmentation metadata comes with the report calculators.");
		}
	}
}
