
using System;
using System.Collections;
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

		/// <summary>The metadata of the template folder; null when the folder holds none.</summary>
		public static ReportTemplateMetadata Deserialize(string folderPath)
		{
			throw new NotImplementedException("Template metadata comes with the report builders.");
		}

		/// <summary>The metadata of the template folder of the container.</summary>
		public static ReportTemplateMetadata Deserialize(FileBasedFileContainer container)
		{
			return Deserialize(container.Directory);
		}

		public bool IsStoreNameFieldRequired()
		{
			throw new NotImplementedException("Template metadata comes with the report builders.");
		}

		public IStringArray CreateReportTables(string folderPath)
		{
			throw new NotImplementedException("Report tables come with the report builders.");
		}

		public IStringArray CreateHeaderTables(string folderPath)
		{
			throw new NotImplementedException("Report tables come with the report builders.");
		}

		public IReportLayoutInfo GetTempateByOrientation(bool portrait)
		{
			throw new NotImplementedException("Template metadata comes with the report builders.");
		}

		public IReportTableInfo GetDataTableByProgName(string progName)
		{
			return Find(DataTableInfos, progName);
		}

		public IReportTableInfo GetHeaderTableByProgName(string progName)
		{
			return Find(HeaderTableInfos, progName);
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

			/// <summary>Creates the table in the folder, with the header fields before its own.</summary>
			public void CreateITable(string folderPath, IField[] headerFields)
			{
				throw new NotImplementedException("Report tables come with the report builders.");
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
