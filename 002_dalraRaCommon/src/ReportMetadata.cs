
using System;
using System.Collections.Generic;
using BAInterfaces;

namespace dalraRa.Common
{
	/// <summary>
	/// The metadata of a report folder (its metadata.xml): the report, its tables, images and the
	/// files it was exported to.
	/// </summary>
	public class ReportMetadata : IReportMetadata
	{
		public ReportMetadata()
		{
			Report = new ReportInfo();
			Tables = new ReportTemplateMetadata.TableInfos();
			JoinTableInfos = new ReportTemplateMetadata.TableInfos();
			Images = new ReportTemplateMetadata.ImageInfos();
			ExportedReports = new List<ExportedReport>();
		}

		/// <summary>The metadata of a new report folder of the template.</summary>
		public ReportMetadata(IReportTemplateMetadata templateMeta, string folderPath)
			: this()
		{
			FolderPath = folderPath;
			Report.TemplateName = templateMeta.TemplateName;
			Report.Title = templateMeta.TemplateInfo.Title;
		}

		public string FolderPath { get; set; }
		public ReportInfo Report { get; private set; }
		IReportInfo IReportMetadata.Report { get { return Report; } }
		public IReportTableInfos Tables { get; private set; }
		public IReportTableInfos JoinTableInfos { get; private set; }
		public IImageInfos Images { get; private set; }
		public string Version { get; set; }
		public string SubTitle { get; set; }
		public List<ExportedReport> ExportedReports { get; private set; }

		/// <summary>Writes metadata.xml into the folder.</summary>
		public void Serialize(string folderPath)
		{
			throw new NotImplementedException("Report metadata files come with the report builders.");
		}

		/// <summary>Reads a metadata.xml file.</summary>
		public static ReportMetadata DeserializeFromFile(string path)
		{
			throw new NotImplementedException("Report metadata files come with the report builders.");
		}

		/// <summary>The report of a report folder.</summary>
		public class ReportInfo : IReportInfo2
		{
			public string FileName { get; set; }
			/// <summary>The same as FileName.</summary>
			public string Filename { get { return FileName; } set { FileName = value; } }
			public string Title { get; set; }
			public string TemplateName { get; set; }
			public bool Stitched { get; set; }
			/// <summary>True for a report that the online service made.</summary>
			public bool FromOnline { get; set; }
		}

		/// <summary>A file that the report was exported to.</summary>
		public class ExportedReport
		{
			public string FileName { get; set; }
			public string Format { get; set; }
			public string Style { get; set; }
		}
	}
}
