/*
 * Builds report metadata from a template folder's metadata.xml and, for non-special templates,
 * from its calc_summs.bds. ReadToEnd reads the root and Template attributes, then branches.
 * ReadSpecial turns DataTable elements into calculators with typed fields, plus variables, images
 * and extra metadata. ReadDemographic loads parameters and special fields, resolves the
 * demographic data source through the optional BDS service, and adds mapped fields. It also adds
 * calculated fields from CalcSummsReader and then the BDS fields those calculations use. The
 * XmlReader lives in the inherited reader field, so helpers read attributes of whatever element it
 * is on, and Dispose closes it. CalcSummsReader is a forward-only state machine: Read steps from
 * one Summarization element to the next, and GetField converts the current one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using dalraRa.Shared;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
	public class MetadataReader : BaseReader, IDisposable
	{
		/// <summary>
		/// Registered with the Temporary option; ReadToEnd sets it to the name of the file the
		/// metadata came from.
		/// </summary>
		public static readonly MetaProperty SourceFileProperty;

		static MetadataReader()
		{
			var type = typeof(MetadataReader);
			SourceFileProperty = MetaProperty.Register("SourceFile", type, typeof(string),
				new MetaProperty.Metadata {Options = MetaPropertyOptions.Temporary});
		}

		public static string GetSourceFile(FusionReportMeta meta)
		{
			return (string)meta.GetValue(SourceFileProperty);
		}

		private FileContainer directory;
		private IBdsService bdsService;
		private FusionReportMeta meta;

		// For creation
		public MetadataReader(FileContainer directory, IBdsService bdsService = null)
		{
			this.directory = directory;
			this.bdsService = bdsService;
		}

		/// <summary>
		/// CloseInput makes closing the reader also close the file stream, which Dispose relies on.
		/// </summary>
		public FusionReportMeta ReadToEnd()
		{
			var settings = new XmlReaderSettings();
			settings.CloseInput = true;
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = true;
			settings.IgnoreProcessingInstructions = true;
			var stream = directory.OpenRead("metadata.xml");
			reader = XmlReader.Create(stream, settings);
			meta = new FusionReportMeta();
			meta.SetValue(SourceFileProperty, "metadata.xml");

			reader.ReadToDescendant("ReportTemplateMetadata");

			var prop = reader.GetAttribute("ScriptLanguage");
			if (prop != null)
			{
				meta.ScriptLanguage = prop;
			}
			// Without a Template element, the result holds only the script language and the source
			// file name.
			if (!reader.ReadToDescendant("Template"))
			{
				return meta;
			}

			meta.Title = reader.GetAttribute("title");
			meta.TemplateType = reader.GetAttribute("type");
			meta.Category = reader.GetAttribute("category");
			meta.ReportID = reader.GetAttribute("reportID");
			// bool.TryParse accepts true or false in any case; a missing or other value falls back
			// to the default.
			if (GetBoolAttribute("designOnly", false))
			{
				meta.SetValue(FusionReportMeta.DesignOnlyProperty, Boxes.True);
			}
			if (GetBoolAttribute("isSpecial", false))
			{
				ReadSpecial();
			}
			else
			{
				ReadDemographic();
			}
			FusionReportMeta.UpdateScriptLanguage(meta);
			return meta;
		}

		private void ReadSpecial()
		{
			while (ReadToSibling())
			{
				switch (reader.Name)
				{
					case "DataTable":
					{
						var calc = new SpecialMeta();
						calc.Name = reader.GetAttribute("name");
						calc.WorkspaceType = GetWorkspaceType(reader.GetAttribute("filename"));
						var fields = calc.Fields;
						// A DataTable with no Field children hits this break before being added,
						// so it yields no calculator.
						if (!reader.ReadToDescendant("Field"))
						{
							break;
						}
						do
						{
							// Fields that carry a calcType are skipped; missing or unparseable
							// length and scale default to 20 and 3.
							if (string.IsNullOrEmpty(reader.GetAttribute("calcType")))
							{
								var field = new FieldMeta();
								var name = reader.GetAttribute("name");
								field.Name = name;
								field.MapTo = name;
								field.Alias = reader.GetAttribute("alias");
								field.Type = GetDataType(reader.GetAttribute("type"));
								FieldEx.SetFieldLength(field, GetIntAttribute("length", 20));
								field.Decimals = GetIntAttribute("scale", 3);
								fields.Add(field);
							}
						} while (reader.ReadToNextSibling("Field"));
						meta.Calculators.Add(calc);
						break;
					}

					case "ReportVariables":
					{
						var vars = meta.Variables;
						if (!reader.ReadToDescendant("ReportVariable"))
						{
							break;
						}
						do
						{
							vars.Add(new ReportVariableMeta {Name = reader.GetAttribute("name")});
						} while (reader.ReadToNextSibling("ReportVariable"));
						break;
					}

					case "StaticImages":
					{
						var list = meta.StaticImages;
						if (!reader.ReadToDescendant("StaticImage"))
						{
							break;
						}
						do
						{
							// Missing or unparseable image sizes become 0.
							list.Add(new StaticImageMeta
							{
								Name = reader.GetAttribute("filename"),
								Width = GetIntAttribute("Width", 0),
								Height = GetIntAttribute("Height", 0)
							});
						} while (reader.ReadToNextSibling("StaticImage"));
						break;
					}

					case "Metadata":
						ReadMetadata(reader);
						break;
				}
			}
		}

		/// <summary>
		/// ReadOuterXml consumes the whole element and moves the reader past it. Wrapping the
		/// markup in a holder element lets it be parsed as a fragment, and the holder's first
		/// element child is the Metadata element, whose Field children give name and value pairs.
		/// </summary>
		private void ReadMetadata(XmlReader reader)
		{
			var xml = reader.ReadOuterXml();
			var doc = new XmlDocument();
			var holder = doc.CreateElement("AuxMetadataHolder");
			holder.InnerXml = xml;
			var elem = holder.ChildNodes.OfType<XmlElement>().First();
			meta.Metadata.ReadSimpleElements(elem,
				subElem => subElem.GetAttribute("name"),
				subElem => subElem.GetAttribute("value"),
				subElem => subElem.Name == "Field");
		}

		private void ReadDemographic()
		{
			Compatibility100Common.LoadParameters(meta);
			var fields = meta.Parameters; // initializing
			var special = Compatibility100Common.LoadSpecialFields(meta);
			// This attribute and bdsFileName belong to the Template element, so they must be read
			// before the loop below moves the reader on.
			if (GetBoolAttribute("multiRingReport", false))
			{
				special.SetValue(SpecialTradeAreaFieldsMeta.MultiRingProperty, Boxes.True);
			}

			var bdsFile = reader.GetAttribute("bdsFileName");

			IBdsReference bds = null;
			if (this.bdsService != null)
			{
				var refs = bdsService.GetAllStdBds().Result;
				foreach (var r in refs)
				{
					// The first standard BDS whose file or text matches the attribute
					// case-insensitively is used; an empty or missing attribute takes the first
					// one offered.
					if (String.IsNullOrEmpty(bdsFile) ||
						String.Equals(bdsFile, r.BdsFile, StringComparison.OrdinalIgnoreCase) ||
						String.Equals(bdsFile, r.Text, StringComparison.OrdinalIgnoreCase))
					{
						bds = r;
						break;
					}
				}
			}
			if (bds == null)
			{
				// Without a match or a service, a reference is built from the attribute value
				// itself.
				bds = new BdsReference(bdsFile);
			}
			var demographic = Compatibility100Common.LoadDemographic(meta, bds);
			var fields2 = demographic.Fields;

			while (ReadToSibling())
			{
				switch (reader.Name)
				{
					case "DataTable":
						if (!reader.ReadToDescendant("Field"))
						{
							break;
						}
						do
						{
							// Only fields with a mapto value are kept, and they carry a name,
							// mapping and alias but no type.
							string mapTo = reader.GetAttribute("mapto");
							if (!String.IsNullOrEmpty(mapTo))
							{
								var item = new FieldMeta();
								item.Name = reader.GetAttribute("name");
								item.MapTo = mapTo;
								item.Alias = reader.GetAttribute("alias");
								fields2.Add(item);
							}
						} while (reader.ReadToNextSibling("Field"));
						break;
					case "Metadata":
						ReadMetadata(reader);
						break;
				}
			}

			if (directory.Contains("calc_summs.bds"))
			{
				var usedFields = new HashSet<string>(StringComparer.Ordinal);
				using (var stream = directory.OpenRead("calc_summs.bds"))
				using (var summReader = new CalcSummsReader(stream, meta.ScriptLanguage))
				{
					var calclated = demographic.CalculatedFields;
					while (summReader.Read())
					{
						var item = summReader.GetField();
						// Duplicate calculated-field names keep the first one, and only fields
						// actually added contribute their used fields.
						if (calclated.Contains(item.Name))
						{
							continue;
						}
						calclated.Add(item);
						foreach (var field in item.UsedFields)
						{
							usedFields.Add(field);
						}
					}
				}
				// Without a BDS service, the fields used by calculations are not resolved into
				// demographic fields.
				if (this.bdsService != null)
				{
					var summs = bdsService.GetSummarizations(bds).Result;
					AddBdsFields(fields2, demographic.CalculatedFields, usedFields, summs);
				}
			}
		}

		/// <summary>
		/// For each used name that is neither a demographic nor a calculated field but exists in
		/// the BDS variables, adds a field mapped to itself with the BDS alias. For example, with
		/// used {A, B}, A already demographic and B in the BDS, only B is added; duplicate variable
		/// names make ToDictionary throw.
		/// </summary>
		public static void AddBdsFields(Collection<FieldMeta> demographicFields, Collection<FieldMeta> calculatedFields,
			HashSet<string> allUsedFields, IBDSVariables summs)
		{
			var existingFields = new HashSet<string>(demographicFields.Select(a => a.Name));
			existingFields.UnionWith(calculatedFields.Select(x => x.Name));

			var bdsMap = summs.ToDictionary(a => a.Name);
			foreach (var a in allUsedFields)
			{
				IBDSVariable field = null;
				if (!existingFields.Contains(a) &&
					bdsMap.TryGetValue(a, out field))
				{
					var item = new FieldMeta()
					{
						Name = a,
						MapTo = a,
						Alias = field.Alias,
					};
					demographicFields.Add(item);
				}
			}
		}

		/// <summary>
		/// Single maps to Double and SmallInteger to Integer; unknown or missing types give null.
		/// </summary>
		private static DataType? GetDataType(string esriType)
		{
			switch (esriType)
			{
				case "esriFieldTypeBlob":
					return DataType.Blob;
				case "esriFieldTypeDouble":
				case "esriFieldTypeSingle":
					return DataType.Double;
				case "esriFieldTypeInteger":
				case "esriFieldTypeSmallInteger":
					return DataType.Integer;
				case "esriFieldTypeString":
					return DataType.String;
				default:
					return null;
			}
		}

		/// <summary>
		/// The container is recognised case-insensitively by .mdb\ or .gdb\ appearing after the
		/// first character: C:\d\x.gdb\t gives FGDB, and anything without either marker counts as a
		/// shapefile.
		/// </summary>
		private static WorkspaceType GetWorkspaceType(string fileName)
		{
			if (IsMDBPath(fileName))
			{
				return WorkspaceType.MDB;
			}
			if (IsFGDBPath(fileName))
			{
				return WorkspaceType.FGDB;
			}
			return WorkspaceType.Shapefile;
		}

		private static bool IsMDBPath(string path)
		{
			return path.ToLower(CultureInfo.InvariantCulture).IndexOf(".mdb\\") > 0;
		}

		private static bool IsFGDBPath(string path)
		{
			return path.ToLower(CultureInfo.InvariantCulture).IndexOf(".gdb\\") > 0;
		}

		private bool GetBoolAttribute(string name, bool defaultValue)
		{
			bool value;
			if (bool.TryParse(reader.GetAttribute(name), out value))
			{
				return value;
			}
			return defaultValue;
		}

		private int GetIntAttribute(string name, int defaultValue)
		{
			int value;
			if (int.TryParse(reader.GetAttribute(name), out value))
			{
				return value;
			}
			return defaultValue;
		}

		public void Dispose()
		{
			if (reader != null)
			{
				reader.Close();
				reader = null;
			}
		}
	}

	/// <summary>
	/// Reads Summarization elements one at a time from a calc_summs stream and turns each into a
	/// calculated field.
	/// </summary>
	class CalcSummsReader : BaseReader, IDisposable
	{
		private Stream input;
		private State state;
		private ScriptLanguage scriptLanguage;

		/// <summary>
		/// This language is the default for summarizations without their own; a LayerInfo attribute
		/// can replace it on the first Read.
		/// </summary>
		public CalcSummsReader(Stream input, string scriptLanguageStr)
		{
			this.input = input;
			scriptLanguage = Utils.ScriptLanguageFromString(scriptLanguageStr);
		}

		/// <summary>
		/// The first call creates the reader, picks up LayerInfo's scriptLanguage and moves to the
		/// first Summarization under Summarizations. Later calls move to the next sibling, and once
		/// the end is reached every call returns false.
		/// </summary>
		public bool Read()
		{
			switch (state)
			{
				case State.Initial:
					var settings = new XmlReaderSettings();
					settings.IgnoreComments = true;
					settings.IgnoreWhitespace = true;
					settings.IgnoreProcessingInstructions = true;
					reader = XmlReader.Create(input, settings);

					if (reader.ReadToDescendant("LayerInfo"))
					{
						var st = reader.GetAttribute("scriptLanguage");
						if (!String.IsNullOrEmpty(st))
						{
							scriptLanguage = Utils.ScriptLanguageFromString(st);
						}
					}
					if (!reader.ReadToNextSibling("Summarizations") ||
						!reader.ReadToDescendant("Summarization"))
					{
						state = State.EndOfFile;
						return false;
					}
					state = State.StartSumm;
					return true;
				case State.EndSumm:
				// A script field whose children were read leaves the state at EndSumm, and from
				// there the next sibling is sought the same way as from StartSumm.
				case State.StartSumm:
					if (!reader.ReadToNextSibling("Summarization"))
					{
						state = State.EndOfFile;
						return false;
					}
					state = State.StartSumm;
					return true;
				default:
					return false;
			}
		}

		private bool TryGetDouble(string name, out double value)
		{
			return double.TryParse(reader.GetAttribute(name),
				NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		public CalculatedField GetField()
		{
			// GetField is valid only right after Read returns true; calling it again after a
			// script field with children has set EndSumm throws.
			if (state != State.StartSumm)
			{
				throw new InvalidOperationException();
			}

			var calcType = reader.GetAttribute("calcType");
			switch (calcType)
			{
				case CalcTypes.Index:
					var index = new IndexCalcField();
					index.Name = reader.GetAttribute("name");
					index.Alias = reader.GetAttribute("aliasname");
					index.Field1 = reader.GetAttribute("FieldName");
					index.Field2 = reader.GetAttribute("PercentageField");
					double d;
					// The base value is parsed in the invariant culture, and its presence alone
					// marks it as custom.
					if (TryGetDouble("indexbase", out d))
					{
						index.BaseValue = d;
						index.IsCustomBaseValue = true;
					}
					return index;
				case CalcTypes.Script:
				{
					var script = new ScriptField();
					script.Name = reader.GetAttribute("name");
					script.Alias = reader.GetAttribute("aliasname");
					var scriptLanguage = reader.GetAttribute("scriptLanguage");
					if (!String.IsNullOrEmpty(scriptLanguage))
					{
						script.ScriptLanguage = scriptLanguage;
					}
					else
					{
						script.ScriptLanguage = this.scriptLanguage.ToString();
					}
					// Any non-empty dataType attribute makes the script's type String.
					if (!String.IsNullOrEmpty(reader.GetAttribute("dataType")))
					{
						script.Type = DataType.String;
					}
					// Read CDATA
					if (ReadToDescendant())
					{
						do
						{
							if (reader.NodeType == XmlNodeType.Text)
							{
								// If several text nodes appear, the last one wins; %nl% markers
								// become CRLF line breaks and trailing whitespace is trimmed.
								script.Script = reader.Value.TrimEnd().Replace("%nl%", "\r\n");
							}
						} while (ReadToSibling());
						state = State.EndSumm;
					}
					return script;
				}
			}

			// Other types are comma-separated: the first part chooses Percentage or Average, where
			// Average skips the ×100. Decimals are read only when there are exactly three parts,
			// so Percentage,1,2 gives numerator decimals 1 and denominator decimals 2.
			var types = calcType.Split(new[] { ',' });
			PercentCalcField field = null;
			if (types.Length > 0)
			{
				switch (types[0])
				{
					case CalcTypes.Percentage :
						field = new PercentCalcField();
						break;

					case CalcTypes.Average:
						field = new PercentCalcField();
						field.MultiplyBy100 = false;
						break;
				}
				if (field != null)
				{
					field.Name = reader.GetAttribute("name");
					field.Alias = reader.GetAttribute("aliasname");
					var calcScriptLanguageString = reader.GetAttribute("scriptLanguage");
					if (!String.IsNullOrEmpty(calcScriptLanguageString))
					{
						field.ScriptLanguage = Utils.ScriptLanguageFromString(calcScriptLanguageString);
					}
					else
					{
						field.ScriptLanguage = this.scriptLanguage;
					}
					var usedFields = reader.GetAttribute("usedfields");
					// The first two used fields become numerator and denominator; POP,HH gives POP
					// over HH.
					var fields = String.IsNullOrEmpty(usedFields) ? new string[0] : usedFields.Split(",".ToCharArray());

					field.Numerator = fields[0];
					field.Denominator = fields[1];
					if (types.Length == 3)
					{
						int number;
						if (int.TryParse(types[1], out number))
						{
							field.NumeratorDecimals = number;
						}
						if (int.TryParse(types[2], out number))
						{
							field.DenominatorDecimals = number;
						}
					}
					return field;
				}
			}
			// Any calc type not handled above ends here.
			throw new ArgumentException(String.Format("Invalid calc type: {0}", calcType));
		}

		private static class CalcTypes
		{
			public const String Percentage = "Percentage";
			public const String Average = "Average";
			public const String Index = "Index";
			public const String Script = "Script";
		}

		private enum State
		{
			Initial,
			StartSumm,
			EndSumm,
			EndOfFile
		}

		#region Dispose

		/// <summary>
		/// The XmlReader was created without CloseInput, so the input stream is closed separately.
		/// </summary>
		public void Dispose()
		{
			if (reader != null)
			{
				reader.Close();
				reader = null;
			}
			if (input != null)
			{
				input.Close();
				input = null;
			}
		}

		#endregion
	}
}
