
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using BAInterfaces;
using BDSLib;
using dalraRa.ReportingCoreBase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The metadata of a report template folder (its metadata.xml in the ReportTemplateMetadata
	/// format): what the template is, the tables of its reports with their fields, its images,
	/// texts and variables.
	/// </summary>
	public class ReportTemplateMetadata : IReportTemplateMetadata2
	{
		public ReportTemplateMetadata()
		{
			TemplateInfo = new ReportTemplateInfo();
			DataTableInfos = new TableInfos();
			HeaderTableInfos = new TableInfos();
			StaticTableInfos = new TableInfos();
			StaticImages = new ImageInfos();
			MapInfo = new ReportMapInfo();
			TextObjectInfos = new TextObjectInfoCollection();
			ReportVariableInfos = new ReportVariableInfoCollection();
			FieldsMapTo = new StrArrayClass();
			CalculatedSummarizations = new BDSSummarizationsClass();
		}

		public string FolderPath { get; set; }
		public string TemplateName { get; set; }
		public IReportTemplateInfo TemplateInfo { get; set; }
		public IReportTableInfos DataTableInfos { get; private set; }
		public IReportTableInfos HeaderTableInfos { get; private set; }
		public IReportTableInfos StaticTableInfos { get; private set; }
		public IImageInfos StaticImages { get; private set; }
		public IStringArray FieldsMapTo { get; private set; }
		public IBDSSummarizations CalculatedSummarizations { get; set; }
		public IReportMapInfo2 MapInfo { get; set; }
		public ITextObjectInfos TextObjectInfos { get; private set; }
		public IReportVariableInfos ReportVariableInfos { get; private set; }

		/// <summary>The name of the metadata file of a template folder.</summary>
		public const string FileName = "metadata.xml";

		/// <summary>
		/// The metadata of the template folder: its metadata.xml in the ReportTemplateMetadata
		/// format, with the calculated fields of its calc_summs.bds. Null when the folder holds no
		/// metadata.xml or one in another format.
		/// </summary>
		public static ReportTemplateMetadata Deserialize(string folderPath)
		{
			string path = Path.Combine(folderPath, FileName);
			if (!File.Exists(path))
			{
				return null;
			}
			XElement root = XDocument.Load(path).Root;
			if (root.Name != "ReportTemplateMetadata")
			{
				return null;
			}
			var meta = new ReportTemplateMetadata();
			meta.FolderPath = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar);
			meta.TemplateName = Path.GetFileName(meta.FolderPath);
			meta.ReadTemplateInfo(root.Element("Template"));

			XElement map = root.Element("MapInfo");
			if (map != null)
			{
				var mapInfo = (ReportMapInfo)meta.MapInfo;
				mapInfo.Name = (string)map.Attribute("name");
				mapInfo.Insert = Bool(map, "insert");
				mapInfo.Width = Int(map, "width", 0);
				mapInfo.Height = Int(map, "height", 0);
				XElement group = map.Element("GroupInfo");
				if (group != null)
				{
					mapInfo.Group.Insert = Bool(group, "insert");
					mapInfo.Group.FieldName = (string)group.Attribute("fieldName");
				}
			}

			meta.m_addStoreName = root.Elements("Properties").Elements("Property").Any(
				p => (string)p.Attribute("name") == "AddStoreName" && Bool(p, "value"));
			ReadTables(root.Elements("DataTable"), meta.DataTableInfos);
			ReadTables(root.Elements("HeaderTable"), meta.HeaderTableInfos);
			ReadTables(root.Elements("StaticTable"), meta.StaticTableInfos);
			foreach (ReportTableInfo table in meta.DataTableInfos)
			{
				foreach (IReportFieldInfo field in table.Fields)
				{
					if (!string.IsNullOrEmpty(field.MapTo) && !meta.HasMapTo(field.MapTo))
					{
						meta.FieldsMapTo.Add(field.MapTo);
					}
				}
			}

			if (meta.FieldsMapTo.Count == 0)
			{
				// A template that maps no field of a data layer (a table of contents) has none.
				meta.FieldsMapTo = null;
			}

			foreach (XElement text in root.Elements("TextObjects").Elements("TextObject"))
			{
				((TextObjectInfoCollection)meta.TextObjectInfos).Add(new TextObjectInfo
				{
					Name = (string)text.Attribute("name"),
					ProgName = (string)text.Attribute("progname") ?? (string)text.Attribute("name"),
					Text = (string)text.Element("Text") ?? (string)text.Attribute("text")
				});
			}
			foreach (XElement variable in root.Elements("ReportVariables").Elements("ReportVariable"))
			{
				((ReportVariableInfoCollection)meta.ReportVariableInfos).Add(new ReportVariableInfo
				{
					Name = (string)variable.Attribute("name"),
					Text = (string)variable.Element("Text")
				});
			}
			foreach (XElement image in root.Elements("StaticImages").Elements("StaticImage"))
			{
				meta.StaticImages.Add(new ImageInfo
				{
					FileName = (string)image.Attribute("filename"),
					ImageObjectName = (string)image.Attribute("Name"),
					SuppressCondition = (string)image.Attribute("suppressCondition")
				});
			}

			string calcSumms = Path.Combine(folderPath, "calc_summs.bds");
			if (File.Exists(calcSumms))
			{
				meta.CalculatedSummarizations = ReadCalculatedSummarizations(calcSumms);
			}
			return meta;
		}

		/// <summary>The metadata of the template folder of the container.</summary>
		public static ReportTemplateMetadata Deserialize(FileBasedFileContainer container)
		{
			return Deserialize(container.Directory);
		}

		/// <summary>True when the report tables get a STORE_NAME field (the template's property AddStoreName).</summary>
		public bool IsStoreNameFieldRequired()
		{
			return m_addStoreName;
		}

		/// <summary>
		/// Creates the empty data tables in the folder, each with the fields that join the tables
		/// (AREA_ID, AREA_DESC, STORE_ID, RING, and STORE_NAME when required) before its own;
		/// returns the paths of the files.
		/// </summary>
		public IStringArray CreateReportTables(string folderPath)
		{
			var joinFields = new List<IField>();
			foreach (string name in new[] { "AREA_ID", "AREA_DESC", "STORE_ID", "RING", "STORE_NAME" })
			{
				if (name != "STORE_NAME" || IsStoreNameFieldRequired())
				{
					joinFields.Add(new FieldClass { Name = name, Type = esriFieldType.esriFieldTypeString, Length = 254 });
				}
			}
			return CreateTables(DataTableInfos, folderPath, joinFields.ToArray());
		}

		/// <summary>
		/// Creates the header tables in the folder, each with one row of the values of its fields
		/// when any is set; returns the paths of the files.
		/// </summary>
		public IStringArray CreateHeaderTables(string folderPath)
		{
			IStringArray files = CreateTables(HeaderTableInfos, folderPath, null);
			foreach (ReportTableInfo table in HeaderTableInfos)
			{
				IRowBuffer row = table.ITable.CreateRowBuffer();
				bool any = false;
				foreach (IReportFieldInfo field in table.Fields)
				{
					if (!string.IsNullOrEmpty(field.Value))
					{
						row.set_Value(field.FieldIndex, field.Value);
						any = true;
					}
				}
				if (any)
				{
					ICursor cursor = table.ITable.Insert(false);
					cursor.InsertRow(row);
					cursor.Flush();
				}
			}
			return files;
		}

		/// <summary>The layout file of the template (the file of its Template element), which is of one orientation.</summary>
		public IReportLayoutInfo GetTempateByOrientation(bool portrait)
		{
			return new LayoutInfo { FileName = m_layoutFile };
		}

		public IReportTableInfo GetDataTableByProgName(string progName)
		{
			return Find(DataTableInfos, progName);
		}

		public IReportTableInfo GetHeaderTableByProgName(string progName)
		{
			return Find(HeaderTableInfos, progName);
		}

		private bool m_addStoreName;
		private string m_layoutFile;

		private bool HasMapTo(string name)
		{
			for (int i = 0; i < FieldsMapTo.Count; i++)
			{
				if (string.Equals(FieldsMapTo.get_Element(i), name, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		private void ReadTemplateInfo(XElement template)
		{
			var info = (ReportTemplateInfo)TemplateInfo;
			if (template == null)
			{
				return;
			}
			m_layoutFile = (string)template.Attribute("filename");
			info.Title = (string)template.Attribute("title");
			info.Type = TemplateType((string)template.Attribute("type"));
			int version;
			// The templates that the product writes now say "BA931"; the numbered versions are older.
			info.Version = int.TryParse((string)template.Attribute("version"), out version)
				? (esriBAReportTemplateVersion)version : esriBAReportTemplateVersion.esriBATemplateVersion3;
			info.SegDataSensitive = Bool(template, "SegDataSensitive");
			info.MultiRingReport = Bool(template, "multiRingReport");
			info.IsSpecial = Bool(template, "isSpecial");
		}

		private static esriBAReportTemplateType TemplateType(string type)
		{
			switch (type)
			{
				case "Custom":
					return esriBAReportTemplateType.esriBACustomReportTemplate;
				case "Business":
					return esriBAReportTemplateType.esriBABusinessTemplate;
				case "AnalysisBased":
				case "ICA":
					return esriBAReportTemplateType.esriBAReportTemplateICAMetadataDriven;
				case "PointAndMarketBased":
				case "PAM":
					return esriBAReportTemplateType.esriBAReportTemplatePAMMetadataDriven;
				case "Segmentation":
					return esriBAReportTemplateType.esriBAReportTemplateSegmentationMetadataDriven;
				default:
					return esriBAReportTemplateType.esriBADemographicsReportTemplate;
			}
		}

		private static void ReadTables(IEnumerable<XElement> elements, IReportTableInfos tables)
		{
			foreach (XElement element in elements)
			{
				var table = new ReportTableInfo
				{
					Name = (string)element.Attribute("name"),
					FileName = (string)element.Attribute("filename") ?? (string)element.Attribute("name"),
					Type = TableType((string)element.Attribute("type"))
				};
				foreach (XElement fieldElement in element.Elements("Field"))
				{
					var field = new ReportTableInfo.FieldInfo
					{
						Name = (string)fieldElement.Attribute("name"),
						Alias = (string)fieldElement.Attribute("alias"),
						MapTo = (string)fieldElement.Attribute("mapto"),
						Length = Int(fieldElement, "length", 0),
						Value = (string)fieldElement.Attribute("value")
					};
					esriFieldType type;
					if (Enum.TryParse((string)fieldElement.Attribute("type"), out type))
					{
						field.Type = type;
					}
					table.Fields.Add(field);
				}
				tables.Add(table);
			}
		}

		private static esriBAReportTableType TableType(string type)
		{
			switch (type)
			{
				case "TotalsForStore":
				case "MapTotal":
					return esriBAReportTableType.esriBAReportTableTotalsForStore;
				case "TotalsForReport":
				case "ReportTotal":
					return esriBAReportTableType.esriBAReportTableTotalsForReport;
				default:
					return esriBAReportTableType.esriBAReportTableByArea;
			}
		}

		/// <summary>The summarizations of a calc_summs.bds file: its Summarization elements with their scripts.</summary>
		private static IBDSSummarizations ReadCalculatedSummarizations(string path)
		{
			var summarizations = new BDSSummarizationsClass();
			foreach (XElement element in XDocument.Load(path).Descendants("Summarization"))
			{
				summarizations.Add(new BDSSummarizationClass
				{
					Name = (string)element.Attribute("name"),
					Alias = (string)element.Attribute("aliasname"),
					FieldName = (string)element.Attribute("FieldName"),
					SummaryType = (string)element.Attribute("SummaryType") ?? "CALC",
					UsedFields = (string)element.Attribute("usedfields"),
					SummarizationScript = string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value)).Trim().Replace("%nl%", "\r\n")
				});
			}
			return summarizations;
		}

		private static IStringArray CreateTables(IReportTableInfos tables, string folderPath, IField[] headerFields)
		{
			IStringArray files = new StrArrayClass();
			foreach (ReportTableInfo table in tables)
			{
				table.CreateITable(folderPath, headerFields);
				files.Add(Path.Combine(folderPath, table.FileName.Replace('\\', Path.DirectorySeparatorChar)));
			}
			return files;
		}

		private static bool Bool(XElement element, string attribute)
		{
			bool value;
			return bool.TryParse((string)element.Attribute(attribute), out value) && value;
		}

		private static int Int(XElement element, string attribute, int defaultValue)
		{
			int value;
			return int.TryParse((string)element.Attribute(attribute), out value) ? value : defaultValue;
		}

		private static IReportTableInfo Find(IReportTableInfos tables, string name)
		{
			foreach (IReportTableInfo table in tables)
			{
				if (string.Equals(table.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return table;
				}
			}
			return null;
		}

		/// <summary>What the template is.</summary>
		public class ReportTemplateInfo : IReportTemplateInfo
		{
			public esriBAReportTemplateType Type { get; set; }
			public esriBAReportTemplateVersion Version { get; set; }
			public string Title { get; set; }
			public bool SegDataSensitive { get; set; }
			/// <summary>True when each report shows several rings of one site.</summary>
			public bool MultiRingReport { get; set; }
			/// <summary>True for a template whose data tables are written as they are, without joins.</summary>
			public bool IsSpecial { get; set; }
		}

		/// <summary>A table of the template's reports.</summary>
		public class ReportTableInfo : IReportTableInfo
		{
			public ReportTableInfo()
			{
				Fields = new FieldInfos(new ArrayList());
			}

			public string Name { get; set; }
			public string FileName { get; set; }
			public esriBAReportTableType Type { get; set; }
			public IReportFieldInfos Fields { get; private set; }
			/// <summary>The table created by CreateITable.</summary>
			public ITable ITable { get; private set; }

			public IReportFieldInfo GetFieldByProgName(string progName)
			{
				foreach (IReportFieldInfo field in Fields)
				{
					if (string.Equals(field.Name, progName, StringComparison.OrdinalIgnoreCase))
					{
						return field;
					}
				}
				return null;
			}

			/// <summary>
			/// Creates the table in the folder, with the header fields before its own (a header field
			/// that the table has itself is left out): a dBase file, or a table of the geodatabase
			/// that FileName names ("x.mdb\name", "x.gdb\name"). A table of the name that is there
			/// already is replaced. The names are made valid for the workspace; FileName becomes the
			/// created table's path in the folder and each field's FieldIndex its index.
			/// </summary>
			public void CreateITable(string folderPath, IField[] headerFields)
			{
				string[] parts = (FileName ?? Name).Split('\\', '/');
				string database = parts.Length > 1 ? parts[parts.Length - 2] : null;
				DBUtilities.WorkspaceType type = database == null ? DBUtilities.WorkspaceType.FileSystem
					: database.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase) ? DBUtilities.WorkspaceType.PersonalGeodatabase
					: DBUtilities.WorkspaceType.FileGeodatabase;

				IFieldsEdit fields = new FieldsClass();
				if (type != DBUtilities.WorkspaceType.FileSystem)
				{
					fields.AddField(new FieldClass { Name = "ObjectID", Type = esriFieldType.esriFieldTypeOID });
				}
				foreach (IField field in headerFields ?? new IField[0])
				{
					if (GetFieldByProgName(field.Name) == null)
					{
						fields.AddField(field);
					}
				}
				foreach (IReportFieldInfo field in Fields)
				{
					fields.AddField(field.GetEsriField());
				}

				var workspace = (IFeatureWorkspace)DBUtilities.CreateWorkspaceBase(
					database == null ? folderPath : Path.Combine(folderPath, database), type);
				var checker = new FieldCheckerClass { ValidateWorkspace = (IWorkspace)workspace };
				IEnumFieldError errors;
				IFields validFields;
				checker.Validate(fields, out errors, out validFields);
				string tableName;
				checker.ValidateTableName(Name, out tableName);
				if (type == DBUtilities.WorkspaceType.FileSystem ? File.Exists(Path.Combine(folderPath, tableName + ".dbf")) : TableExists(workspace, tableName))
				{
					((IDataset)workspace.OpenTable(tableName)).Delete();
				}

				ITable = workspace.CreateTable(tableName, validFields, null, null, "");
				foreach (IReportFieldInfo field in Fields)
				{
					field.FieldIndex = ITable.FindField(validFields.get_Field(fields.FindField(field.Name)).Name);
				}
				FileName = database == null ? tableName + ".dbf" : database + "\\" + tableName;
			}

			private static bool TableExists(IFeatureWorkspace workspace, string name)
			{
				try
				{
					return workspace.OpenTable(name) != null;
				}
				catch (COMException)
				{
					return false;
				}
			}

			/// <summary>A field of a report table.</summary>
			public class FieldInfo : IReportFieldInfo
			{
				public FieldInfo()
				{
					FieldIndex = -1;
					Type = esriFieldType.esriFieldTypeDouble;
				}

				public string Name { get; set; }
				public string Alias { get; set; }
				public string MapTo { get; set; }
				public esriFieldType Type { get; set; }
				public int Length { get; set; }
				public string Value { get; set; }
				public int FieldIndex { get; set; }

				public IField GetEsriField()
				{
					return new FieldClass { Name = Name, AliasName = Alias, Type = Type, Length = Length };
				}
			}
		}

		/// <summary>The fields of a report table.</summary>
		public class FieldInfos : IReportFieldInfos
		{
			private readonly ArrayList m_items;

			public FieldInfos(ArrayList items)
			{
				m_items = items;
			}

			public int Count { get { return m_items.Count; } }
			public IReportFieldInfo this[int index] { get { return (IReportFieldInfo)m_items[index]; } }

			public IReportFieldInfo get_item(int index)
			{
				return this[index];
			}

			public IReportFieldInfo CreateItem()
			{
				return new ReportTableInfo.FieldInfo();
			}

			public void Add(IReportFieldInfo item)
			{
				m_items.Add(item);
			}

			public IEnumerator GetEnumerator()
			{
				return m_items.GetEnumerator();
			}
		}

		/// <summary>The tables of a template or report.</summary>
		public class TableInfos : IReportTableInfos
		{
			private readonly ArrayList m_items = new ArrayList();

			public int Count { get { return m_items.Count; } }
			public IReportTableInfo this[int index] { get { return (IReportTableInfo)m_items[index]; } }

			public IReportTableInfo get_item(int index)
			{
				return this[index];
			}

			public IReportTableInfo CreateItem()
			{
				return new ReportTableInfo();
			}

			public void Add(IReportTableInfo item)
			{
				m_items.Add(item);
			}

			public IEnumerator GetEnumerator()
			{
				return m_items.GetEnumerator();
			}
		}

		/// <summary>An image of a template or report.</summary>
		public class ImageInfo : IImageInfo2
		{
			public string FileName { get; set; }
			public string SuppressCondition { get; set; }
			public string ImageObjectName { get; set; }
			/// <summary>Always null: the images of a template folder are files.</summary>
			public IStream BitmapStream { get { return null; } }
		}

		/// <summary>The images of a template or report.</summary>
		public class ImageInfos : IImageInfos
		{
			private readonly ArrayList m_items = new ArrayList();

			public int Count { get { return m_items.Count; } }
			public IImageInfo this[int index] { get { return (IImageInfo)m_items[index]; } }

			public IImageInfo get_item(int index)
			{
				return this[index];
			}

			public IImageInfo CreateItem()
			{
				return new ImageInfo();
			}

			public void Add(IImageInfo item)
			{
				m_items.Add(item);
			}

			public IEnumerator GetEnumerator()
			{
				return m_items.GetEnumerator();
			}
		}

		/// <summary>The map image of the template.</summary>
		public class ReportMapInfo : IReportMapInfo2
		{
			public ReportMapInfo()
			{
				Group = new MapGroupInfo();
			}

			public string Name { get; set; }
			public bool Insert { get; set; }
			public IReportMapGroupInfo Group { get; private set; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		/// <summary>The grouping of the template's map images.</summary>
		public class MapGroupInfo : IReportMapGroupInfo
		{
			public bool Insert { get; set; }
			public string FieldName { get; set; }
		}

		/// <summary>A text object of the template.</summary>
		public class TextObjectInfo : ITextObjectInfo
		{
			public string Name { get; set; }
			public string ProgName { get; set; }
			public string Text { get; set; }
		}

		/// <summary>The text objects of the template.</summary>
		public class TextObjectInfoCollection : ITextObjectInfos
		{
			private readonly ArrayList m_items = new ArrayList();

			public int Count { get { return m_items.Count; } }
			public ITextObjectInfo this[int index] { get { return (ITextObjectInfo)m_items[index]; } }

			public void Add(ITextObjectInfo item)
			{
				m_items.Add(item);
			}
		}

		/// <summary>A variable of the template.</summary>
		public class ReportVariableInfo : IReportVariableInfo
		{
			public string Name { get; set; }
			public string Text { get; set; }
		}

		/// <summary>The variables of the template.</summary>
		public class ReportVariableInfoCollection : IReportVariableInfos
		{
			private readonly ArrayList m_items = new ArrayList();

			public int Count { get { return m_items.Count; } }
			public IReportVariableInfo this[int index] { get { return (IReportVariableInfo)m_items[index]; } }

			public void Add(IReportVariableInfo item)
			{
				m_items.Add(item);
			}

			public IReportVariableInfo GetByName(string name)
			{
				foreach (IReportVariableInfo item in m_items)
				{
					if (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
					{
						return item;
					}
				}
				return null;
			}
		}

		/// <summary>A layout file of the template.</summary>
		public class LayoutInfo : IReportLayoutInfo
		{
			public string FileName { get; set; }
		}
	}
}
