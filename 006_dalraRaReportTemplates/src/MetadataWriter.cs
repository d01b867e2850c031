/*
 * Serializes a report template's metadata into a ReportTemplateMetadata XML document. Write stores
 * the template and its meta in fields, and Analyse scans the calculators for the map series, the
 * demographic BDS reference and the special header calculator. The section writers then emit fixed
 * parts in a fixed order through the one XmlWriter held in a field. When a BDS service is
 * supplied, aliases of plain demographic fields come from its summarizations. The per-call context
 * lives in instance fields, so a single instance must not run two writes at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
	/// <summary>
	/// Класс сохранения ReportTemplateMetadata.
	/// </summary>
	internal class MetadataWriter
	{
		/// <summary>
		/// String values used for the boolean attributes.
		/// </summary>
		private const string trueString = "true";
		private const string falseString = "false";

		private readonly Stream output;
		/// <summary>
		/// Optional; when it is null, no BDS summarizations are looked up and field aliases come
		/// from the field metadata alone.
		/// </summary>
		private readonly IBdsService bdsService;

		// Контекст сохранения
		private FusionReportMeta meta;
		private System.Xml.XmlWriter writer;
		private ReportTemplateEx reportTemplate;

		private bool isSpecial;
		private IBdsReference bdsReference;
		private MapSeriesMeta mapSeries;
		private SpecialTradeAreaFieldsMeta headers;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="output"></param>
		/// <param name="bdsService"></param>
		public MetadataWriter(Stream output, IBdsService bdsService = null)
		{
			this.output = output;
			this.bdsService = bdsService;
		}

		/// <summary>
		/// Записывает описание шаблона отчета в метаданные шаблона отчета.
		/// </summary>
		/// <param name="reportTemplate"></param>
		public void Write(ReportTemplateEx reportTemplate)
		{
			this.reportTemplate = reportTemplate;
			this.meta = reportTemplate.Meta;
			// Must run before any section is written, because the section writers read the flags
			// and references it sets.
			this.Analyse();

			var settings = new System.Xml.XmlWriterSettings();
			settings.Encoding = UTF8.NoBOM;
			settings.Indent = true;
			// Disposing the writer at the end of the block flushes it; the stream stays open
			// because CloseOutput keeps its default of false.
			using (var writer = this.writer = System.Xml.XmlWriter.Create(this.output, settings))
			{
				this.writer.WriteStartElement("ReportTemplateMetadata");
				this.writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
				this.writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
				this.writer.WriteAttributeString("", "ScriptLanguage", null, reportTemplate.Meta.ScriptLanguage);

				// Null values produce empty placeholder elements.
				this.writer.WriteElementString("CreationTime", null);
				this.writer.WriteElementString("LastModificationTime", null);
				this.writer.WriteElementString("Comments", null);
				this.writer.WriteElementString("GUID", null);

				this.WriteTemplateInfo();
				this.WriteMapInfo();
				this.WriteProperties();
				this.WriteTables();
				this.WriteReportVariables();
				this.WriteStaticImages();
				this.WriteSpecialFields();
				this.WriteMetadata();

				this.writer.WriteEndElement();   // ReportTemplateMetadata
			}
		}

		/// <summary>
		/// Any template that is not demographic is treated as special. If several calculators have
		/// the same kind, the last one in the list wins, because each match overwrites the field.
		/// </summary>
		private void Analyse()
		{
			this.isSpecial = !this.reportTemplate.IsDemographic;

			foreach (var calc in this.meta.Calculators)
			{
				if (calc is MapSeriesMeta)
				{
					this.mapSeries = (MapSeriesMeta)calc;
					continue;
				}

				if (calc is DemographicMeta)
				{
					var demog = (DemographicMeta)calc;
					this.bdsReference = demog.Data;
					continue;
				}

				if (calc is SpecialTradeAreaFieldsMeta)
				{
					this.headers = calc as SpecialTradeAreaFieldsMeta;
					continue;
				}
			}
		}

		private void WriteTemplateInfo()
		{
			this.writer.WriteStartElement("Template");
			this.writer.WriteAttributeString("version", "BA931");
			this.writer.WriteAttributeString("type", this.meta.TemplateType.ToString());
			this.writer.WriteAttributeString("values_cnt", "0");

			string orientation;
			if (this.reportTemplate.PageSetup.Landscape)
			{
				orientation = "Landscape";
			}
			else
			{
				orientation = "Portrait";
			}

			this.writer.WriteAttributeString("orientation", orientation);
			this.writer.WriteAttributeString("filename", "ReportTemplate.rpt");

			string st = this.meta.Title;
			if (st != null)
			{
				this.writer.WriteAttributeString("title", st);
			}

			st = this.meta.Category;
			if (st != null)
			{
				this.writer.WriteAttributeString("category", st);
			}

			this.writer.WriteAttributeString("componentProgID", string.Empty);
			this.writer.WriteAttributeString("logoFile", string.Empty);
			this.writer.WriteAttributeString("SegDataSensitive", falseString);

			// A special template gets isSpecial and no BDS file name. Otherwise a found BDS
			// reference gives bdsFileName: its Text for the "Standard" template type and its
			// BdsFile for any other type.
			if (this.isSpecial)
			{
				this.writer.WriteAttributeString("isSpecial", trueString);
			}
			else if (this.bdsReference != null)
			{
				if (this.reportTemplate.Type == "Standard")
				{
					this.writer.WriteAttributeString("bdsFileName", this.bdsReference.Text);
				}
				else
				{
					this.writer.WriteAttributeString("bdsFileName", this.bdsReference.BdsFile);
				}
			}

			if (this.headers != null && this.headers.MultiRing)
			{
				this.writer.WriteAttributeString("multiRingReport", trueString);
			}

			if (this.meta.DesignOnly)
			{
				this.writer.WriteAttributeString("designOnly", trueString);
			}

			if (!string.IsNullOrEmpty(this.meta.ReportID))
			{
				this.writer.WriteAttributeString("reportID", this.meta.ReportID);
			}

			this.writer.WriteEndElement();//Template
		}

		/// <summary>
		/// Without a map series it writes insert false, a 0 by 0 size and no grouping.
		/// </summary>
		private void WriteMapInfo()
		{
			string insert, width, height;
			string frameBy = null;
			if (this.mapSeries == null)
			{
				insert = falseString;
				width = "0";
				height = "0";
			}
			else
			{
				insert = trueString;
				Size size = this.mapSeries.Size;
				width = size.Width.ToString();
				height = size.Height.ToString();

				switch (this.mapSeries.FrameMode)
				{
					// A FrameBy other than AREA_ID or STORE_ID is mapped through a bound fields
					// parameter's role. For example, "REGION" bound to a parameter with role
					// AreaId gives AREA_ID. Any other value drops the grouping.
					case FrameMode.Grouped:
						string field = this.mapSeries.FrameBy;
						if (field != "AREA_ID" && field != "STORE_ID")
						{
							ParameterReference reference = this.mapSeries.GetParameterReference(MapSeriesMeta.FrameByProperty);
							if (reference != null && reference.Parameter is FieldsParameter)
							{
								switch (((FieldsParameter)reference.Parameter).FieldRole)
								{
									case FieldRole.AreaId:
										field = "AREA_ID";
										break;

									case FieldRole.StoreId:
										field = "STORE_ID";
										break;
								}
							}
						}

						if (field == "AREA_ID" || field == "STORE_ID")
						{
							frameBy = field;
						}
						break;

					// Individual-feature framing groups by AREA_ID only for demographic templates;
					// other frame modes write no grouping.
					case FrameMode.IndividualFeatures:
						if (!this.isSpecial)
						{
							frameBy = "AREA_ID";
						}
						break;
				}
			}

			this.writer.WriteStartElement("MapInfo");
			this.writer.WriteAttributeString("insert", insert);
			this.writer.WriteAttributeString("width", width);
			this.writer.WriteAttributeString("height", height);

			this.writer.WriteStartElement("GroupInfo");
			if (frameBy != null)
			{
				this.writer.WriteAttributeString("fieldName", frameBy);
				this.writer.WriteAttributeString("insert", trueString);
			}
			else
			{
				this.writer.WriteAttributeString("insert", falseString);
			}
			this.writer.WriteEndElement();

			this.writer.WriteEndElement();
		}

		private void WriteProperties()
		{
			this.writer.WriteStartElement("Properties");

			// The AddStoreName property is written only for demographic templates.
			if (!this.isSpecial)
			{
				this.writer.WriteStartElement("Property");
				this.writer.WriteAttributeString("name", "AddStoreName");
				this.writer.WriteAttributeString("value", "True");
				this.writer.WriteEndElement();
			}

			this.writer.WriteEndElement();


			this.writer.WriteStartElement("CloudInfo");
			this.writer.WriteAttributeString("insert", falseString);
			this.writer.WriteEndElement();
		}

		private void WriteMetadata()
		{
			this.writer.WriteStartElement("Metadata");

			Action<string, string> writeElement = delegate(string elemName, string valueAsString)
			{
				this.writer.WriteStartElement("Field");
				this.writer.WriteAttributeString("name", elemName);
				this.writer.WriteAttributeString("value", valueAsString);
				this.writer.WriteEndElement();
			};

			// Every simple item except reportType becomes a Field element.
			foreach (var property in this.meta.Metadata.SimpleItems.Where(p => p.Key != "reportType"))
			{
				writeElement(property.Key, property.Value);
			}

			// The countries are joined with commas, so ["US", "CA"] gives "US,CA".
			writeElement("countries", string.Join(",", this.meta.Metadata.Countries));

			this.writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one DataTable for each demographic or special calculator that has at least one
		/// plain or calculated field. Other calculator kinds, and calculators with no fields, are
		/// skipped.
		/// </summary>
		private void WriteTables()
		{
			foreach (var calc in this.meta.Calculators)
			{
				if (calc is DemographicMeta || calc is SpecialMeta)
				{
					IBDSVariables summs = null;
					// Demographic tables always use this workspace type; special tables replace it
					// with their own.
					var wsType = WorkspaceType.FGDB;
					IEnumerable<FieldMeta> dataFields = calc.Fields;

					if (calc is DemographicMeta)
					{
						var demog = (DemographicMeta)calc;
						if (this.bdsService != null)
						{
							IBdsReference bds = demog.Data;
							// Blocks on each asynchronous call until its result is ready.
							if (this.bdsService.IsValidBds(bds, null).Result)
							{
								summs = this.bdsService.GetSummarizations(bds, null).Result;
							}
						}

						// Calculated fields are listed after the plain fields.
						dataFields = dataFields.Concat(demog.CalculatedFields);
					}
					else if (calc is SpecialMeta)
					{
						var special = (SpecialMeta)calc;
						dataFields = dataFields.Concat(special.CalculatedFields);
						wsType = special.WorkspaceType;
					}

					if (dataFields.Any())
					{
						this.writer.WriteStartElement("DataTable");

						string tableName = calc.Name;
						this.WriteTableName(tableName, wsType);

						// A special table other than the template's main table is marked
						// Independent.
						if (calc is SpecialMeta && tableName != this.reportTemplate.MainTable)
						{
							this.writer.WriteAttributeString("type", "Independent");
						}

						foreach (var f in dataFields)
						{
							string alias, progName = f.Name;
							string mapTo = f.MapTo;
							IBDSVariable bdsField = null;
							CalcTypeEnum calcType = CalcTypeEnum.None;
							// Calculated fields take their calc type and are never looked up in
							// the BDS. Plain fields are looked up in the summarizations by their
							// MapTo name.
							if (f is CalculatedField)
							{
								calcType = ((CalculatedField)f).CalcType;
							}
							else if (summs != null)
							{
								bdsField = summs[mapTo];
							}

							// In special templates, plain fields map to their own name.
							if (this.isSpecial && calcType == CalcTypeEnum.None)
							{
								mapTo = progName;
							}

							// An alias found in the BDS replaces the field's own alias.
							if (bdsField != null)
							{
								alias = bdsField.Alias;
							}
							else
							{
								alias = f.Alias;
							}

							// A field with no type gets the default DataType value. GetEsriType
							// throws for any type it does not map.
							var type = f.Type.GetValueOrDefault();

							this.writer.WriteStartElement("Field");
							this.writer.WriteAttributeString("name", progName);
							if (alias != null)
							{
								this.writer.WriteAttributeString("alias", alias);
							}
							this.writer.WriteAttributeString("progname", progName);
							this.writer.WriteAttributeString("type", GetEsriType(type));
							if (mapTo != null)
							{
								this.writer.WriteAttributeString("mapto", mapTo);
							}

							string precision = null, scale = null, length = null;
							switch (type)
							{
								case DataType.Float:
									precision = "10";
									scale = f.Decimals.ToString();
									break;

								case DataType.String:
									length = FieldEx.GetFieldLength(f).ToString();
									break;
							}

							// A null value is written as an empty attribute, so all three
							// attributes appear on every field. For a Float with 2 decimals this
							// gives precision 10, scale 2 and an empty length.
							this.writer.WriteAttributeString("precision", precision);
							this.writer.WriteAttributeString("scale", scale);
							this.writer.WriteAttributeString("length", length);

							if (calcType != CalcTypeEnum.None)
							{
								this.writer.WriteAttributeString("calcType", calcType.ToString());
							}

							this.writer.WriteEndElement();
						}

						this.writer.WriteEndElement();
					}
				}
			}
		}

		/// <summary>
		/// Maps exactly four data types; any other value throws NotSupportedException.
		/// </summary>
		private static string GetEsriType(DataType dataType)
		{
			switch (dataType)
			{
				case DataType.Float:
					return "esriFieldTypeDouble";

				case DataType.Image:
					return "esriFieldTypeBlob";

				case DataType.Integer:
					return "esriFieldTypeInteger";

				case DataType.String:
					return "esriFieldTypeString";
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// For a table named "Stores", FGDB gives "Stores.gdb\Stores", MDB gives
		/// "Stores.mdb\Stores" and Shapefile gives "Stores". Any other workspace type writes no
		/// filename.
		/// </summary>
		private void WriteTableName(string name, WorkspaceType wsType)
		{
			this.writer.WriteAttributeString("name", name);
			this.writer.WriteAttributeString("progname", name);

			string fileName = null;
			switch (wsType)
			{
				case WorkspaceType.Shapefile:
					fileName = name;
					break;
				case WorkspaceType.MDB:
					fileName = name + ".mdb\\" + name;
					break;
				case WorkspaceType.FGDB:
					fileName = name + ".gdb\\" + name;
					break;
			}

			if (fileName != null)
			{
				this.writer.WriteAttributeString("filename", fileName);
			}
		}

		private void WriteReportVariables()
		{
			// Written as an empty placeholder before the variables.
			this.writer.WriteElementString("TextObjects", null);

			this.writer.WriteStartElement("ReportVariables");
			foreach (var variable in this.meta.Variables)
			{
				string name = variable.Name;
				this.writer.WriteStartElement("ReportVariable");
				this.writer.WriteAttributeString("name", name);
				this.writer.WriteAttributeString("progname", name);

				string text = variable.Value;
				// A Text child is written only when the variable has a value.
				if (text != null)
				{
					this.writer.WriteElementString("Text", text);
				}

				this.writer.WriteEndElement();  // ReportVariable
			}
			this.writer.WriteEndElement();  // ReportVariables
		}

		private void WriteStaticImages()
		{
			this.writer.WriteStartElement("StaticImages");
			foreach (var image in this.meta.StaticImages)
			{
				this.writer.WriteStartElement("StaticImage");

				string fileName = image.Name;
				this.writer.WriteAttributeString("filename", fileName);
				// The name is the file name without its extension, so "logo.png" gives "logo".
				this.writer.WriteAttributeString("Name", Path.GetFileNameWithoutExtension(fileName));
				this.writer.WriteAttributeString("Width", image.Width.ToString());
				this.writer.WriteAttributeString("Height", image.Height.ToString());

				this.writer.WriteEndElement();  // StaticImage
			}
			this.writer.WriteEndElement();  // StaticImages

			this.writer.WriteElementString("StyledObjects", null);
		}

		private void WriteSpecialFields()
		{
			// The element is written even without a header calculator, and is then empty.
			this.writer.WriteStartElement("SpecialFields");
			if (this.headers != null)
			{
				foreach (var field in this.headers.Fields)
				{
					this.writer.WriteStartElement("SpecialField");
					this.writer.WriteAttributeString("name", field.Name);
					this.writer.WriteEndElement();  // SpecialField
				}
			}
			this.writer.WriteEndElement();  // SpecialFields
		}
	}
}
