
/*
 * Reads and writes the metadata.xml of a report folder. The metadata is either started from a
 * template by the second constructor or loaded by DeserializeFromFile, and Serialize writes it
 * back. Unset strings are left out of the XML and read back as null, missing flags read back as
 * false, and each table and field must carry its type (and each field its length), or reading
 * throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BAInterfaces;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The metadata of a report folder (its metadata.xml): the report, its tables, images and the
	/// files it was exported to.
	/// </summary>
	public class ReportMetadata : IReportMetadata
	{
		/// <summary>
		/// Every collection and the report exist from the start, so the deserializer and callers
		/// can fill them without null checks.
		/// </summary>
		public ReportMetadata()
		{
			Report = new ReportInfo();
			Tables = new ReportTemplateMetadata.TableInfos();
			JoinTableInfos = new ReportTemplateMetadata.TableInfos();
			Images = new ReportTemplateMetadata.ImageInfos();
			ExportedReports = new List<ExportedReport>();
		}

		/// <summary>
		/// The metadata of a new report folder of the template: its title and template name, and
		/// the template's data tables in their order (a file in the folder by its path in it).
		/// </summary>
		public ReportMetadata(IReportTemplateMetadata templateMeta, string folderPath)
			: this()
		{
			FolderPath = folderPath;
			Report.TemplateName = templateMeta.TemplateName;
			Report.Title = templateMeta.TemplateInfo.Title;
			// The trailing separator stops a sibling folder from matching as a prefix: with folder
			// "C:\r\rep", the path "C:\r\rep2\a.dbf" is not shortened, while "C:\r\rep\data\t.dbf"
			// becomes "data\t.dbf".
			string folder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			// Only each template table's name, type and file path are taken over; the new table's
			// field list starts empty.
			foreach (IReportTableInfo template in templateMeta.DataTableInfos)
			{
				IReportTableInfo table = Tables.CreateItem();
				table.Name = template.Name;
				table.Type = template.Type;
				string file = Path.GetFullPath(template.FileName);
				// The comparison is ordinal and so case-sensitive, and a relative template path is
				// resolved against the current directory. A file outside the folder keeps the
				// template's path exactly as it was given.
				table.FileName = file.StartsWith(folder, StringComparison.Ordinal) ? file.Substring(folder.Length) : template.FileName;
				Tables.Add(table);
			}
		}

		/// <summary>The name of the metadata file of a report folder.</summary>
		public const string FileName = "metadata.xml";

		public string FolderPath { get; set; }
		public ReportInfo Report { get; private set; }
		IReportInfo IReportMetadata.Report { get { return Report; } }
		public IReportTableInfos Tables { get; private set; }
		public IReportTableInfos JoinTableInfos { get; private set; }
		public IImageInfos Images { get; private set; }
		public string Version { get; set; }
		public string SubTitle { get; set; }
		public List<ExportedReport> ExportedReports { get; private set; }

		/// <summary>Writes metadata.xml into the folder, making the folder when it is missing.</summary>
		public void Serialize(string folderPath)
		{
			// When the folder already exists this does nothing, so writing into an existing report
			// folder is allowed.
			Directory.CreateDirectory(folderPath);
			// XElement skips null content, so a null from Attribute simply leaves that attribute
			// out; the two flags are always written.
			var root = new XElement("ReportMetadata",
				Attribute("version", Version),
				Attribute("subTitle", SubTitle),
				new XElement("Report",
					Attribute("fileName", Report.FileName),
					Attribute("title", Report.Title),
					Attribute("templateName", Report.TemplateName),
					new XAttribute("stitched", Report.Stitched),
					new XAttribute("fromOnline", Report.FromOnline)),
				WriteTables("Tables", Tables),
				WriteTables("JoinTables", JoinTableInfos),
				new XElement("Images", Images.Cast<IImageInfo>().Select(i => new XElement("Image",
					Attribute("fileName", i.FileName),
					Attribute("suppressCondition", i.SuppressCondition),
					Attribute("imageObjectName", i is IImageInfo2 ? ((IImageInfo2)i).ImageObjectName : null)))),
				new XElement("ExportedReports", ExportedReports.Select(r => new XElement("ExportedReport",
					Attribute("fileName", r.FileName),
					Attribute("format", r.Format),
					Attribute("style", r.Style)))));
			// Saving replaces any metadata.xml that is already in the folder.
			new XDocument(root).Save(Path.Combine(folderPath, FileName));
		}

		/// <summary>Reads a metadata.xml file; FolderPath is the folder that holds it.</summary>
		public static ReportMetadata DeserializeFromFile(string path)
		{
			XElement root = XDocument.Load(path).Root;
			var meta = new ReportMetadata();
			// Resolving the path first gives a full FolderPath even when the path passed in is
			// relative.
			meta.FolderPath = Path.GetDirectoryName(Path.GetFullPath(path));
			meta.Version = (string)root.Attribute("version");
			meta.SubTitle = (string)root.Attribute("subTitle");
			XElement report = root.Element("Report");
			if (report != null)
			{
				meta.Report.FileName = (string)report.Attribute("fileName");
				meta.Report.Title = (string)report.Attribute("title");
				meta.Report.TemplateName = (string)report.Attribute("templateName");
				// A missing flag reads as false, but a value that is not a boolean throws a
				// FormatException.
				meta.Report.Stitched = (bool?)report.Attribute("stitched") ?? false;
				meta.Report.FromOnline = (bool?)report.Attribute("fromOnline") ?? false;
			}
			ReadTables(root.Element("Tables"), meta.Tables);
			ReadTables(root.Element("JoinTables"), meta.JoinTableInfos);
			// Image elements under every Images element are read; with no Images element nothing
			// is added.
			foreach (XElement image in root.Elements("Images").Elements("Image"))
			{
				meta.Images.Add(new ReportTemplateMetadata.ImageInfo
				{
					FileName = (string)image.Attribute("fileName"),
					SuppressCondition = (string)image.Attribute("suppressCondition"),
					ImageObjectName = (string)image.Attribute("imageObjectName")
				});
			}
			foreach (XElement exported in root.Elements("ExportedReports").Elements("ExportedReport"))
			{
				meta.ExportedReports.Add(new ExportedReport
				{
					FileName = (string)exported.Attribute("fileName"),
					Format = (string)exported.Attribute("format"),
					Style = (string)exported.Attribute("style")
				});
			}
			return meta;
		}

		/// <summary>
		/// Returning null instead of an empty attribute is what lets Serialize drop unset values.
		/// </summary>
		private static XAttribute Attribute(string name, string value)
		{
			return value == null ? null : new XAttribute(name, value);
		}

		/// <summary>
		/// Table type and field type and length are always written, which ReadTables needs because
		/// it parses them without a fallback.
		/// </summary>
		private static XElement WriteTables(string name, IReportTableInfos tables)
		{
			return new XElement(name, tables.Cast<IReportTableInfo>().Select(t => new XElement("Table",
				Attribute("name", t.Name),
				Attribute("fileName", t.FileName),
				new XAttribute("type", t.Type),
				t.Fields.Cast<IReportFieldInfo>().Select(f => new XElement("Field",
					Attribute("name", f.Name),
					Attribute("alias", f.Alias),
					Attribute("mapTo", f.MapTo),
					new XAttribute("type", f.Type),
					new XAttribute("length", f.Length))))));
		}

		private static void ReadTables(XElement element, IReportTableInfos tables)
		{
			// A missing section leaves the collection empty rather than failing.
			if (element == null)
			{
				return;
			}
			foreach (XElement tableElement in element.Elements("Table"))
			{
				// CreateItem only makes the object; it is added to the collection after its fields
				// are read.
				IReportTableInfo table = tables.CreateItem();
				table.Name = (string)tableElement.Attribute("name");
				table.FileName = (string)tableElement.Attribute("fileName");
				// A missing type throws ArgumentNullException and an unknown name throws
				// ArgumentException, so this attribute is required.
				table.Type = (esriBAReportTableType)Enum.Parse(typeof(esriBAReportTableType), (string)tableElement.Attribute("type"));
				foreach (XElement fieldElement in tableElement.Elements("Field"))
				{
					IReportFieldInfo field = table.Fields.CreateItem();
					field.Name = (string)fieldElement.Attribute("name");
					field.Alias = (string)fieldElement.Attribute("alias");
					field.MapTo = (string)fieldElement.Attribute("mapTo");
					field.Type = (esriFieldType)Enum.Parse(typeof(esriFieldType), (string)fieldElement.Attribute("type"));
					// Casting a missing length attribute to int throws, so each field needs a
					// length.
					field.Length = (int)fieldElement.Attribute("length");
					table.Fields.Add(field);
				}
				tables.Add(table);
			}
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
