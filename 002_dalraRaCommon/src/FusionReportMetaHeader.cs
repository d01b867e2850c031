
using System.IO;
using System.Xml;

namespace dalraRa.Common
{
	/// <summary>
	/// The header of a template folder's metadata, read without the rest of it: the kind of the
	/// template (Standard, Custom, Business, ...).
	/// </summary>
	public class FusionReportMetaHeader
	{
		public string Type { get; private set; }

		/// <summary>
		/// The header of the template folder's metadata.xml: the type of its Template element (the
		/// ReportTemplateMetadata format) or of its Metadata's reportType (the DataCollection format).
		/// Null when the folder holds no metadata.xml.
		/// </summary>
		public static FusionReportMetaHeader FromDirectory(string path)
		{
			string file = Path.Combine(path, ReportTemplateMetadata.FileName);
			if (!File.Exists(file))
			{
				return null;
			}
			using (XmlReader reader = XmlReader.Create(file, new XmlReaderSettings { IgnoreComments = true }))
			{
				reader.MoveToContent();
				if (reader.Name == "ReportTemplateMetadata")
				{
					return new FusionReportMetaHeader { Type = reader.ReadToDescendant("Template") ? reader.GetAttribute("type") : null };
				}
				return new FusionReportMetaHeader { Type = reader.ReadToDescendant("reportType") ? reader.ReadElementContentAsString() : null };
			}
		}
	}
}
