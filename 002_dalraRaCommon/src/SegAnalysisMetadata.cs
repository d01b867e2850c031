
using System;

namespace dalraRa.Common
{
	/// <summary>
	/// The metadata of a segmentation analysis folder: the kind of analysis and the report it made.
	/// </summary>
	public class SegAnalysisMetadata : SessionParameters
	{
		public enum SegAnalysisTypeEnum
		{
			SAMetadata_Segmentation
		}

		public SegAnalysisTypeEnum AnalysisType { get; set; }

		public ReportMetadata ReportMetadata { get; set; }

		/// <summary>Writes metadata.xml into the folder.</summary>
		public void Serialize(string folderPath)
		{
			throw new NotImplementedException("Segmentation metadata comes with the report calculators.");
		}
	}
}
