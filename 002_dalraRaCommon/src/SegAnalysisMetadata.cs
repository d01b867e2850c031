
using System;
using System.IO;
using System.Xml.Serialization;

namespace dalraRa.Common
{
	/// <summary>
	/// The metadata of a segmentation analysis folder: the kind of analysis and the report it made.
	/// metadata.xml of the folder holds the session parameters (the wizard's settings) and the kind;
	/// the report's own metadata stays beside it in ReportMetadata.xml.
	/// </summary>
	public class SegAnalysisMetadata : SessionParameters
	{
		/// <summary>The file of the report's metadata in an analysis folder.</summary>
		public const string ReportMetadataFileName = "ReportMetadata.xml";

		public enum SegAnalysisTypeEnum
		{
			SAMetadata_Segmentation
		}

		public SegAnalysisTypeEnum AnalysisType { get; set; }

		/// <summary>The report's metadata (read from ReportMetadata.xml; not written into metadata.xml).</summary>
		[XmlIgnore]
		public ReportMetadata ReportMetadata { get; set; }

		/// <summary>Writes metadata.xml into the folder.</summary>
		public void Serialize(string folderPath)
		{
			Write(this, folderPath);
		}

		/// <summary>
		/// Writes the metadata into metadata.xml of the folder with the time of the change (and of
		/// the creation when it has none).
		/// </summary>
		internal static void Write(SessionParameters metadata, string folderPath)
		{
			metadata.LastModificationTime = DateTime.Now.ToLongDateString() + ", " + DateTime.Now.ToLongTimeString();
			if (metadata.CreationTime == string.Empty)
			{
				metadata.CreationTime = metadata.LastModificationTime;
			}
			using (var writer = new StreamWriter(Path.Combine(folderPath, "metadata.xml")))
			{
				new XmlSerializer(metadata.GetType()).Serialize(writer, metadata);
			}
		}
	}
}
