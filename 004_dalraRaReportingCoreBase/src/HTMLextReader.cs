/*
 * Reads a report definition stored as XML into a ReportTemplate, covering page setup, data
 * queries, defaults, sections, tables, cells and embedded objects. By default the XML comes from
 * "report.xml" in a FileContainer. Load clears the template's sections, runs Read and closes the
 * reader even when reading throws. Parsing is a recursive descent over one forward-only XmlReader:
 * each Read* method consumes the attributes of the element the reader is on, then walks its
 * children with ReadToDescendant and ReadToSibling, leaving the reader inside that element for the
 * caller's next ReadToSibling. The methods share mainTable and the nested CellContentBuilder, and
 * sizes given in points are mostly turned into twips (20 per point).
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using Color = System.Drawing.Color;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using Orientation = dalraRa.ReportingCoreBase.Orientation;

namespace dalraRa.ReportingCoreBase {
	/// <summary>
	/// Holds one reader and one template per instance, so an instance is meant for a single Load;
	/// the reader is closed at the end of Load.
	/// </summary>
	public class HTMLextReader : HtmlExt {
		private ReportTemplate reportTemplate;
		private FileContainer sourceDirectory;
		/// <summary>
		/// Root "mainTable" attribute, or "" when it is absent. Sort fields and cell condition
		/// fields without a table are qualified with it.
		/// </summary>
		private string mainTable;
		private XmlReader reader;
		/// <summary>
		/// Lazily built pattern of section-level elements; see StandardSection.
		/// </summary>
		private string[] standardSection;
		/// <summary>
		/// Reused for every cell; Start resets it before each cell's content is read.
		/// </summary>
		private CellContentBuilder cellBuilder = new CellContentBuilder();

		/// <summary>
		/// CloseInput makes closing the reader also close the stream opened from the container.
		/// Comments and insignificant whitespace are skipped, so ReadToDescendant and ReadToSibling
		/// only see elements and text.
		/// </summary>
		public HTMLextReader(FileContainer sourceDirectory) {
			this.sourceDirectory = sourceDirectory;
			var settings = new XmlReaderSettings {
				CloseInput = true,
				IgnoreComments = true,
				IgnoreWhitespace = true,
			};
			reader = XmlReader.Create(sourceDirectory.OpenRead("report.xml"), settings);
			}

		/// <summary>
		/// Uses a reader supplied by the caller, which Load will close. The directory is still
		/// needed to resolve image, swf and FileSource paths.
		/// </summary>
		public HTMLextReader(XmlReader reader, FileContainer directory) {
			sourceDirectory = directory;
			this.reader = reader;
			}
		
		/// <summary>
		/// Sections are cleared but Queries are not, so the queries read here are appended to any
		/// the template already holds.
		/// </summary>
		public void Load(ReportTemplate reportTemplate) {
			this.reportTemplate = reportTemplate;
			reportTemplate.Sections.Clear();
			try {
				Read();
				}
			finally {
				reader.Close();
				}
			}

		private string[] StandardSection {
			// The expected order of section-level elements inside one section element.
			// ReadSections matches incoming pageBreak, hr and table elements against this order,
			// and a match that cannot move forward starts a new Section.
			get { return standardSection ?? (standardSection = new[] {"pageBreak", "hr", "table", "hr", "pageBreak"}); }
			}

		/// <summary>
		/// MoveToContent places the reader on the root element so its attributes can be read first.
		/// Children are then dispatched by name, and unknown children are skipped by ReadToSibling.
		/// </summary>
		private void Read() {
			reader.MoveToContent();
			IEnumerable<Sorting> sortings = null;
			IEnumerable<string> groupFields = null;
			Style rootStyle = null;
			// Passed by ref because older files set a sort field, group field and style as root
			// attributes; later "sort" and "group" elements replace those values.
			ReadRootAttributes(ref sortings, ref groupFields, ref rootStyle);
			// An empty root returns here, so no section gets EndInit and no legacy default query
			// is built.
			if (!ReadToDescendant()) return;
			do {
				switch (reader.Name) {
					case "queries":
						ReadQuery();
						break;
					case "sort":
						sortings = ReadSort();
						break;
					case "group":
						groupFields = ReadGroup();
						break;
					case "def":
						ReadDefaults(rootStyle);
						break;
					case "section":
						// Each section element sees only the groupFields read so far, so a "group"
						// element must come before the sections that look fields up by name.
						ReadSections(groupFields);
						break;
					}
			} while (ReadToSibling());
			// EndInit is deferred until every child has been read, so each section is initialized
			// once after all its objects and heights are set.
			foreach (var section in reportTemplate.Sections) section.EndInit();
			// Files older than 10.1 store main table, sort and group on the root element, so a
			// single default query is built from them here. groupFields and sortings are added
			// only when the file set them.
			if (reportTemplate.Version < new Version(10, 1)) { //Create queries from old format (10.0)
				var query = new ReportDataQuery();
				query.Name = "default";
				query.Table = mainTable;
				if (groupFields != null) query.GroupBy.AddRange(groupFields.Select(f => new FieldReference(mainTable, f)));
				if (sortings != null) query.Sortings.AddRange(sortings);
				// The legacy default query always joins the "images" table, whatever the file
				// contains.
				query.Joins.Add(new DataJoin {Table = "images"});
				reportTemplate.Queries.Add(query);
			}
		}

		/// <summary>
		/// Reads the root element's attributes: version, page size and orientation, margins, legacy
		/// main table, sort, group and style, and compatibility flags. The margin starts as
		/// Thick(566), and each left, top, right or bottom attribute that parses replaces one side.
		/// </summary>
		private void ReadRootAttributes(ref IEnumerable<Sorting> sortings, ref IEnumerable<string> groupFields,
		                                ref Style style) {
			var pageSetup = new PageSetup();
			int twips;
			var margin = new Thick(566);
			string sortField = null;
			while (reader.MoveToNextAttribute()) {
				var attr = reader.Name;
				switch (attr) {
					case "version":
						reportTemplate.Version = new Version(reader.Value);
						break;
					// "a4" and "letter" pick a paper kind. Any other value is read as width "x"
					// height, each part parsed with Twips.FromPtString, and a part that fails
					// leaves that dimension unchanged. A value that does not split into exactly
					// two parts, such as "a5", falls back to Letter.
					case "pagesize":
						switch (reader.Value) {
							case "a4":
								pageSetup.Size = PaperKind.A4;
								break;
							case "letter":
								pageSetup.Size = PaperKind.Letter;
								break;
							default:
								string[] size = reader.Value.Split('x');
								if (size.Length == 2) {
									if (Twips.FromPtString(size[0], out twips)) pageSetup.Width = twips;
									if (Twips.FromPtString(size[1], out twips)) pageSetup.Height = twips;
									}
								else pageSetup.Size = PaperKind.Letter;
								break;
							}
						break;
					case "orientation":
						// Any value other than exactly "landscape" gives portrait.
						pageSetup.Landscape = reader.Value == "landscape";
						break;
					case "left":
						if (TryParseNumeric(reader.Value, out twips)) margin.Left = twips;
						break;
					case "top":
						if (TryParseNumeric(reader.Value, out twips)) margin.Top = twips;
						break;
					case "right":
						if (TryParseNumeric(reader.Value, out twips)) margin.Right = twips;
						break;
					case "bottom":
						if (TryParseNumeric(reader.Value, out twips)) margin.Bottom = twips;
						break;
					case "mainTable":
						mainTable = reader.Value;
						break;
					case "sort":
						sortField = reader.Value;
						break;
					case "group":
						groupFields = new[] {reader.Value};
						break;
					case "style":
						style = new Style(reader.Value);
						break;
					case "compatibility":
						int flags;
						// The first two characters are dropped as a prefix and the rest is read as
						// hexadecimal, so "0x1A" gives flags 26. A value that does not parse
						// leaves Compatibility unchanged.
						if (int.TryParse(reader.Value.Substring(2), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo,
						                 out flags)) reportTemplate.Compatibility = (CompatibilityFlags) flags;
						break;
					}
				}

			// Normalized to "" so FieldReference and the template never receive a null table name.
			if (mainTable == null) mainTable = "";
			reportTemplate.MainTable = mainTable;
			// A legacy root sort becomes one Sorting on mainTable; a "sort" element read later in
			// Read replaces it.
			if (sortField != null)
				sortings = new[] {
					new Sorting {
						Field = new FieldReference(mainTable, sortField)
						}
					};
			pageSetup.Margin = margin;
			reportTemplate.PageSetup = pageSetup;
			}

		/// <summary>
		/// The reader is on the "queries" element, and each "query" descendant adds one
		/// ReportDataQuery. Its children may be "sort" elements, appended in order, and "join"
		/// elements with comma-separated key and to lists.
		/// </summary>
		private void ReadQuery() {
			if (!reader.ReadToDescendant("query")) return;
			do {
				var query = new ReportDataQuery();
				while (reader.MoveToNextAttribute()) {
					var attr = reader.Name;
					switch (attr) {
						case "name":
							query.Name = reader.Value;
							// An empty name becomes "default", the same name the legacy path in
							// Read gives.
							if (string.IsNullOrEmpty(query.Name)) {
								query.Name = "default";
								}
							break;
						case "table":
							query.Table = reader.Value;
							break;
						case "groupBy":
							// Empty entries are dropped, so "a,,b" yields two group fields. These
							// are parsed as written and not qualified with mainTable.
							string[] array = SplitArrayAttribute(reader.Value);
							for (int i = 0; i < array.Length; i++) {
								string v = array[i];
								query.GroupBy.Add(FieldReference.Parse(v));
								}
							break;
						case "max":
							// int.Parse throws on a value that is not an integer, which aborts the
							// whole Load.
							query.MaxRowCount = int.Parse(reader.Value);
							break;
						}
					}
				// The custom ReadToDescendant first moves back from the last attribute to the
				// query element.
				if (ReadToDescendant()) {
					do {
						var attr = reader.Name;
						switch (attr) {
							case "sort":
								foreach (var s in ReadSort()) query.Sortings.Add(s);
								break;
							case "join":
								var join = new DataJoin();
								while (reader.MoveToNextAttribute()) {
									var value = reader.Name;
									switch (value) {
										case "table":
											join.Table = reader.Value;
											break;
										case "key":
											join.Key.AddRange(SplitArrayAttribute(reader.Value));
											break;
										case "to":
											join.To.AddRange(SplitArrayAttribute(reader.Value));
											break;
										}
									}
								query.Joins.Add(join);
								break;
							}
						} while (ReadToSibling());
					}
				reportTemplate.Queries.Add(query);
				} while (reader.ReadToNextSibling("query"));
			}

		/// <summary>
		/// Moves to the first child element or text node of the current element and returns true.
		/// It returns false for an empty element, for a non-element, or when the element's end is
		/// reached first. From an attribute it returns to the owning element first. Unlike
		/// XmlReader.ReadToDescendant it takes no name, and it also stops at text, which cell
		/// content needs. For example, on &lt;a&gt;&lt;b/&gt;&lt;/a&gt; it lands on b; on
		/// &lt;a/&gt; it returns false and does not move.
		/// </summary>
		private bool ReadToDescendant() {
			if (reader.NodeType == XmlNodeType.Attribute) reader.MoveToElement();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement) return false;
			int depth = reader.Depth;
			while (reader.Read() && reader.Depth > depth) {
				var nt = reader.NodeType;
				if (nt == XmlNodeType.Element || nt == XmlNodeType.Text) return true;
				}
			return false;
			}

		/// <summary>
		/// Advances to the next element or text node at the starting depth, skipping anything
		/// nested deeper, and returns false once an end element shallower than the start is read.
		/// An attribute reports one level deeper than its element, hence the decrement. Example:
		/// from a td at depth 3 it skips the td's children and stops at the next td (true), or at
		/// &lt;/tr&gt; at depth 2 (false), leaving the reader on the parent's end tag.
		/// </summary>
		private bool ReadToSibling() {
			int startDepth = reader.Depth;
			if (reader.NodeType == XmlNodeType.Attribute) startDepth--;
			while (reader.Read()) {
				switch (reader.NodeType) {
					case XmlNodeType.Element:
					case XmlNodeType.Text:
						if (reader.Depth == startDepth) return true;
						break;
					case XmlNodeType.EndElement:
						if (reader.Depth < startDepth) return false;
						break;
					}
				}
			return false;
			}

		private static bool TryParseNumeric(string s, out int twips) { return Twips.FromPtString(s, out twips); }

		/// <summary>
		/// Parses an invariant-culture number of points and rounds to twips, so "10.5" gives 210. A
		/// bad value such as "10,5" makes float.Parse throw.
		/// </summary>
		private int ParseToTwips(string pt) {
			return (int) Math.Round(float.Parse(pt, NumberStyles.Float, NumberFormatInfo.InvariantInfo)*20d);
			}

		/// <summary>
		/// Splits on commas and drops empty entries, so "" gives an empty array.
		/// </summary>
		private string[] SplitArrayAttribute(string value) {
			return value.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
			}

		/// <summary>
		/// Reads every "field" child of a "sort" element as one Sorting. A field name without a
		/// table gets mainTable. Order becomes Ascending whenever an "order" attribute is present,
		/// and Descending only for a case-insensitive "descending". Without that attribute the
		/// Sorting keeps its own default.
		/// </summary>
		private List<Sorting> ReadSort() {
			var sortings = new List<Sorting>();
			if (reader.ReadToDescendant("field")) {
				do {
					var sorting = new Sorting();
					while (reader.MoveToNextAttribute())
						switch (reader.Name) {
							case "name":
								var field = FieldReference.Parse(reader.Value);
								if (field.Table == null) field.Table = mainTable;
								sorting.Field = field;
								break;
							case "order":
								sorting.Order = SortOrder.Ascending;
								if (string.Equals(reader.Value, "descending", StringComparison.OrdinalIgnoreCase))
									sorting.Order = SortOrder.Descending;
								break;
							case "data-type":
								sorting.DataType = reader.Value;
								break;
							}
					sortings.Add(sorting);
					} while (reader.ReadToNextSibling("field"));
				}
			return sortings;
			}

		/// <summary>
		/// Collects every non-empty attribute value of each "field" child, whatever the attribute
		/// is named, so &lt;field name="Region"/&gt; contributes "Region".
		/// </summary>
		private List<string> ReadGroup() {
			var fields = new List<string>();
			if (reader.ReadToDescendant("field")) {
				do {
					while (reader.MoveToNextAttribute()) {
						var attr = reader.Name;
						string value = reader.Value;
						if (!string.IsNullOrEmpty(value)) fields.Add(value);
						}
					} while (reader.ReadToNextSibling("field"));
				}
			return fields;
			}

		/// <summary>
		/// Applies document-wide defaults to the template: cell alignment (case-insensitive enum
		/// name), line spacing, and a style.
		/// </summary>
		private void ReadDefaults(Style rootStyle) {
			while (reader.MoveToNextAttribute()) {
				var attr = reader.Name;
				switch (attr) {
					case "align":
						TextAlignment align;
						if (Enum.TryParse(reader.Value, true, out align)) reportTemplate.SetValue(TableCell.AlignProperty, align);
						break;
					case "lineSpacing":
						float spacing;
						if (TryParse(reader.Value, out spacing)) reportTemplate.LineSpacing = spacing;
						break;
					case "style":
						// rootStyle is a by-value parameter, so a style from the root element
						// wins, and this value is used only when the root had none.
						if (rootStyle == null) rootStyle = new Style(reader.Value);
						break;
					}
				}
			if (rootStyle != null) StyledElement.SetStyle(reportTemplate, rootStyle);
			}

		private static bool TryParse(string s, out float result) { return float.TryParse(s, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out result); }

		/// <summary>
		/// Reads one "section" element into one or more Sections. Its attributes give the type,
		/// group level and query shared by every Section it creates.
		/// </summary>
		private void ReadSections(IEnumerable<string> groupFields) {
			var headerFooter = SectionType.Details;
			int level = 0;
			string query = null;
			while (reader.MoveToNextAttribute()) {
				var attr = reader.Name;
				switch (attr) {
					case "type":
						// All header, footer and group names collapse to SectionType.Group. An
						// unknown value keeps Details.
						switch (reader.Value) {
							case "ReportHeader":
							case "ReportFooter":
							case "GroupHeader":
							case "GroupFooter":
							case "Header":
							case "Footer":
							case "Group":
							case "Grouping":
								headerFooter = SectionType.Group;
								break;
							case "PageHeader":
								headerFooter = SectionType.PageHeader;
								break;
							case "Details":
							case "Detailing":
								headerFooter = SectionType.Details;
								break;
							case "PageFooter":
								headerFooter = SectionType.PageFooter;
								break;
							case "DetailsHeader":
								headerFooter = SectionType.DetailsHeader;
								break;
							}
						break;
					case "fieldName":
						// Takes effect only if a group "type" attribute came earlier on the same
						// element, because headerFooter must already be Group. The level is the
						// field's position in groupFields plus one.
						if (headerFooter == SectionType.Group && groupFields != null)
							level = groupFields.IndexOf(reader.Value) + 1;
						break;
					case "level":
						// An explicit level replaces any level derived from fieldName, whichever
						// attribute came first.
						level = int.Parse(reader.Value);
						break;
					case "query":
						query = reader.Value;
						break;
					}
				}
			var sr = StandardSection;
			int sectionElementIndex = -1;
			Section section = null;
			bool sectionWithTable = false;
			var sections = reportTemplate.Sections;
			if (!ReadToDescendant()) return;
			do {
				var objectName = reader.Name;
				// Walks StandardSection: each pageBreak, hr or table is searched for after the
				// last matched position. When no later match exists, the current Section is closed
				// and matching restarts from the beginning. For "pageBreak hr table hr table" the
				// indices go 0, 1, 2, 3; the second table finds nothing after index 3, so it
				// starts a new Section at index 2. Img and swf do not move the index and join the
				// current Section.
				if (objectName == "pageBreak" || objectName == "hr" || objectName == "table") {
					sectionElementIndex = Array.IndexOf(sr, objectName, sectionElementIndex + 1);
					if (sectionElementIndex < 0) {
						section = null;
						sectionElementIndex = Array.IndexOf(sr, objectName, 0);
						}
					}
				if (section == null) {
					sectionWithTable = false;
					section = new Section();
					section.BeginInit();
					// Height starts at zero and grows by each hr thickness and each table's total
					// height.
					section.Height = 0;
					if (headerFooter != SectionType.Details) section.Type = headerFooter;
					if (level != 0) section.Level = level;
					if (!string.IsNullOrEmpty(query)) section.Query = query;
					sections.Add(section);
					}
				switch (objectName) {
					case "pageBreak":
						// A page break seen after this section's table breaks after the section;
						// one seen before it breaks before the section.
						if (sectionWithTable) section.PageBreakAfter = true;
						else section.PageBreakBefore = true;
						break;
					case "hr":
						int thickness;
						ReadHr(section, sectionWithTable, out thickness);
						section.Height += thickness;
						break;
					case "table":
						var table = new Table();
						section.Table = table;
						int totalTableHeight;
						bool suppress;
						ReadTable(table, out totalTableHeight, out suppress);
						section.Height += totalTableHeight;
						// ReadTable returns without columns when the table has no "widths"
						// attribute, and such a table is dropped from the section.
						if (table.ColumnCount == 0) section.Table = null;
						if (suppress) section.Suppress = suppress;
						sectionWithTable = true;
						break;
					case "img":
						var image = new ImageObject();
						section.Objects.Add(image);
						ReadExternalObject(image);
						break;
					case "swf":
						var swf = new SwfObject();
						section.Objects.Add(swf);
						ReadExternalObject(swf, ReadSwfContent);
						break;
					}
				} while (ReadToSibling());
			}

		/// <summary>
		/// An hr before the section's table turns on the top line and one after it turns on the
		/// bottom line. The thickness returned is the line's current thickness unless a "height"
		/// attribute in points replaces it. The style's BackColor, when set, becomes the line
		/// color.
		/// </summary>
		private void ReadHr(Section section, bool afterTable, out int thickness) {
			if (afterTable) {
				section.BottomLine = true;
				thickness = section.BottomLineThickness;
				}
			else {
				section.TopLine = true;
				thickness = section.TopLineThickness;
				}
			while (reader.MoveToNextAttribute()) {
				var name = reader.Name;
				switch (name) {
					case "style":
						Color? color = new Style(reader.Value).BackColor;
						if (color != null) {
							if (afterTable) section.BottomLineColor = color.Value;
							else section.TopLineColor = color.Value;
							}
						break;
					case "height":
						thickness = ParseToTwips(reader.Value);
						if (afterTable) section.BottomLineThickness = thickness;
						else section.TopLineThickness = thickness;
						break;
					}
				}
			}

		/// <summary>
		/// Reads placement and source attributes common to images, map images and swf objects, with
		/// positions and sizes converted from points to twips. Any child elements are handed first
		/// to ReadTriggerAndBindings, then to the optional callback for type-specific content.
		/// </summary>
		private void ReadExternalObject<T>(T obj, Action<T> readContentCallback = null) where T: ExternalObject {
			while (reader.MoveToNextAttribute()) {
				var name = reader.Name;
				switch (name) {
					case "src":
						string path = reader.Value;
						// An empty src leaves Source unset instead of creating a FileSource.
						if (string.IsNullOrEmpty(path)) break;
						obj.Source = FileSource.Create(sourceDirectory, path);
						break;
					case "top":
						obj.Top = ParseToTwips(reader.Value);
						break;
					case "left":
						obj.Left = ParseToTwips(reader.Value);
						break;
					case "width":
						obj.Width = ParseToTwips(reader.Value);
						break;
					case "height":
						obj.Height = ParseToTwips(reader.Value);
						break;
					case "source":
						// The "source" attribute is stored through
						// MapImageObject.DataTableProperty on whatever object is being read.
						obj.SetValue(MapImageObject.DataTableProperty, reader.Value);
						break;
					}
				}
			if (ReadToDescendant()) {
				ReadTriggerAndBindings(obj);
				if (readContentCallback != null) readContentCallback(obj);
				}
			}

		/// <summary>
		/// Expects the reader on the first child element of the owning element. It reads an
		/// optional leading "trigger" and then any "binding" siblings. Property names are resolved
		/// against the element's runtime type. On return the reader sits on the first following
		/// sibling that is neither, which ReadFieldObject and ReadCellContent then handle.
		/// </summary>
		private void ReadTriggerAndBindings(ReportElement reportElement) {
			if (reader.NodeType != XmlNodeType.Element) return;
			Type type = null;
			if (reader.Name == "trigger") {
				type = reportElement.GetType();
				string triggerType = reader.GetAttribute("type");
				// Enum.Parse is case-sensitive and throws when the trigger type is missing or
				// unknown.
				Trigger trigger = Trigger.Create((TriggerType) Enum.Parse(typeof(TriggerType), triggerType));
				trigger.ReadXml(reader);
				if (ReadToDescendant()) {
					do {
						bool def;
						switch (reader.Name) {
							case "case":
								def = false;
								break;
							case "default":
								def = true;
								break;
							default:
								// Inside a do-while, continue jumps to the ReadToSibling
								// condition, so children other than case and default are skipped.
								continue;
							}
						string key = reader.GetAttribute("key");
						trigger.ReadInterval(key);
						if (ReadToDescendant()) {
							do {
								ReportProperty prop = null;
								object value = null;
								// Each setter child gives its property and value as attributes.
								// The value is converted using the property's type, so "property"
								// must come before "value" on the element.
								while (reader.MoveToNextAttribute()) {
									string name = reader.Name;
									switch (name) {
										case "property":
											prop = ReportProperty.FromName(reader.Value, type);
											break;
										case "value":
											value = ParseValue(reader.Value, prop.Type);
											break;
										}
									}
								// Setters under "default" become the trigger's default setters;
								// those under "case" are registered under that case's key.
								if (def) trigger.AddDefaultSetter(prop, new Setter(prop, value));
								else trigger.AddSetter(key, new Setter(prop, value));
								} while (ReadToSibling());
							}
						} while (ReadToSibling());
					}
				reportElement.Trigger = trigger;
				// Moves past the trigger to the next sibling so the binding loop can check it.
				// When the trigger was the last child, the reader lands on the parent's end tag
				// and the loop does not run.
				ReadToSibling();
				}
			while (reader.Name == "binding") {
				if (type == null) type = reportElement.GetType();
				var b = new VariableBinding();
				b.Property = ReportProperty.FromName(reader.GetAttribute("property"), type);
				b.Variable = reader.GetAttribute("variable");
				reportElement.Bindings.Add(b);
				ReadToSibling();
				}
			}

		/// <summary>
		/// Reads a "table" element into the given Table and reports its height: spaceBefore,
		/// spaceAfter and row heights, all in twips. It also reports whether the table carries a
		/// suppress attribute. Column widths come from "widths", scaled to "width"; rows come from
		/// "tr" children. With "subtable", the given table becomes a one-cell holder, and the
		/// columns and rows are read into a new inner table.
		/// </summary>
		private void ReadTable(Table table, out int totalHeight, out bool suppress) {
			table.BeginInit();
			int totalWidth = 0;
			int[] widths = null;
			int fixedColCount = 0;
			int dynamicColCount = 1;
			TableType type = TableType.General;
			bool subtable = false;
			totalHeight = 0;
			suppress = false;
			bool autoSizeRows = false;
			string alternatingStyle = null;
			while (reader.MoveToNextAttribute()) {
				var name = reader.Name;
				switch (name) {
					case "style":
						StyledElement.SetStyle(table, new Style(reader.Value));
						break;
					case "width":
						totalWidth = ParseToTwips(reader.Value);
						break;
					case "widths":
						// Widths are semicolon-separated points scaled to the total width using
						// integer arithmetic. For example, width="300" is 6000 twips, and
						// widths="1;2;3" parses to 20, 40, 60 with a sum of 120, giving 1000,
						// 2000, 3000. "width" must precede "widths", since totalWidth is used at
						// this moment. A zero sum leaves the parsed widths unscaled.
						string[] values = reader.Value.Split(';');
						widths = new int[values.Length];
						int sum = 0;
						for (int i = 0; i < values.Length; i++) {
							int w = ParseToTwips(values[i]);
							widths[i] = w;
							sum += w;
							}
						if (sum != 0)
							for (int i = 0; i < widths.Length; i++) widths[i] = widths[i]*totalWidth/sum;
						break;
					case "fixedColumns":
						fixedColCount = int.Parse(reader.Value);
						// Any fixedColumns attribute makes the table a multi-ring table.
						type = TableType.MultiRing;
						break;
					case "dynamicColumns":
						dynamicColCount = int.Parse(reader.Value);
						break;
					case "autoSizeRows":
						autoSizeRows = true;
						break;
					case "alternatingStyle":
						alternatingStyle = reader.Value;
						break;
					case "subtable":
						subtable = true;
						break;
					case "left":
						table.Left = Math.Max(0, ParseToTwips(reader.Value));
						break;
					case "spaceBefore":
						// Negative spacing is clamped to zero. Space before both shifts the table
						// down and counts toward the section height.
						int space = Math.Max(0, ParseToTwips(reader.Value));
						table.Top += space;
						totalHeight += space;
						break;
					case "spaceAfter":
						totalHeight += Math.Max(0, ParseToTwips(reader.Value));
						break;
					case "suppress":
						suppress = true;
						break;
					case "orientation":
						Orientation orientation;
						if (Enum.TryParse(reader.Value, true, out orientation)) table.Orientation = orientation;
						break;
					}
				}
			if (widths == null) return;
			if (subtable) {
				table.ColumnCount = 1;
				table.RowCount = 1;
				var subTableObject = new SubtableObject();
				table[0, 0].Content = subTableObject;
				// The attributes are scanned again from the start to find the subtable's "source".
				// After the outer cell is finished, every setting below applies to the inner
				// table.
				reader.MoveToElement();
				ReadSubtableAttributes(subTableObject);
				table.EndInit();
				table = new Table();
				table.BeginInit();
				subTableObject.Subtable = table;
				}
			if (autoSizeRows) table.AutoSizeRows = true;
			if (!string.IsNullOrEmpty(alternatingStyle)) table.AlternatingStyle = alternatingStyle;
			if (type == TableType.MultiRing) {
				table.Type = TableType.MultiRing;
				table.FixedColumnCount = fixedColCount;
				table.DynamicColumnCount = dynamicColCount;
				// The columns after the fixed ones are split into rings of dynamicColCount columns
				// each. For example, 7 widths with 1 fixed and 2 dynamic columns give 3 rings.
				table.RingCount = (widths.Length - fixedColCount)/dynamicColCount;
				}
			else table.ColumnCount = widths.Length;
			for (int i = 0; i < widths.Length; i++) {
				var column = table.Columns[i];
				column.BeginInit();
				column.Width = widths[i];
				column.EndInit();
				}
			int rowIndex = 0;
			if (!ReadToDescendant()) return;
			do {
				// Only "tr" children count as rows; anything else is skipped without advancing
				// rowIndex.
				if (reader.Name == "tr") {
					ReadTableRow(table, rowIndex, ref totalHeight);
					rowIndex++;
					}
				} while (ReadToSibling());
			table.EndInit();
			}

		/// <summary>
		/// Takes only the first "source" attribute and ignores the rest.
		/// </summary>
		private void ReadSubtableAttributes(SubtableObject subtable) {
			while (reader.MoveToNextAttribute()) {
				if (reader.Name == "source") {
					subtable.DataTable = reader.Value;
					break;
					}
				}
			}

		/// <summary>
		/// Reads one "tr" element into the given row, growing RowCount when needed. Each "td" goes
		/// to the next column not already covered by a merge from an earlier cell. A row height in
		/// points is added to the table's running total.
		/// </summary>
		private void ReadTableRow(Table table, int rowIndex, ref int totalTableHeight) {
			if (table.RowCount <= rowIndex) table.RowCount = rowIndex + 1;
			var row = table.Rows[rowIndex];
			while (reader.MoveToNextAttribute()) {
				var attr = reader.Name;
				switch (attr) {
					case "height":
						int height = ParseToTwips(reader.Value);
						row.Height = height;
						totalTableHeight += height;
						break;
					case "suppress":
						row.IsSuppressed = true;
						break;
					}
				}
			if (!ReadToDescendant()) return;
			int i = 0;
			do {
				while (table.GetMergeState(i, rowIndex) == MergeState.Dependent) i++;
				if (reader.Name == "td") {
					int colSpan, rowSpan;
					ReadTableCell(table[i, rowIndex], out colSpan, out rowSpan);
					if (colSpan > 1 || rowSpan > 1) {
						// RowCount must already cover every spanned row before MergeCells is
						// called.
						if (table.RowCount < rowIndex + rowSpan) table.RowCount = rowIndex + rowSpan;
						table.MergeCells(i, rowIndex, colSpan, rowSpan);
						}
					i += colSpan;
					}
				} while (ReadToSibling());
			}

		/// <summary>
		/// Reads the cell element the reader is on into an existing cell, discarding the column and
		/// row spans.
		/// </summary>
		public void ReadTableCell(TableCell cell) {
			int c, r;
			ReadTableCell(cell, out c, out r);
			}

		/// <summary>
		/// Reads a "td" element's attributes, including spans, into the cell. A conditionField adds
		/// a trigger that picks one of the styleXY styles by comparing field values. Child nodes
		/// then supply triggers and bindings, followed by mixed inline content built through
		/// cellBuilder.
		/// </summary>
		private void ReadTableCell(TableCell cell, out int colSpan, out int rowSpan) {
			colSpan = 1;
			rowSpan = 1;
			FieldReference field = FieldReference.Empty;
			FieldReference field2 = FieldReference.Empty;
			Style styleEE = null, styleEG = null, styleEL = null;
			Style styleGE = null, styleGG = null, styleGL = null;
			Style styleLE = null, styleLG = null, styleLL = null;
			while (reader.MoveToNextAttribute()) {
				var name = reader.Name;
				switch (name) {
					case "style":
						cell.LocalStyle = new Style(reader.Value);
						break;
					case "colspan":
						colSpan = int.Parse(reader.Value);
						break;
					case "rowspan":
						rowSpan = int.Parse(reader.Value);
						break;
					case "align":
						TextAlignment align;
						if (Enum.TryParse(reader.Value, true, out align)) cell.Align = align;
						break;
					case "valign":
						VerticalAlignment valign;
						if (Enum.TryParse(reader.Value, true, out valign)) cell.VAlign = valign;
						break;
					case "pad":
						cell.Indent = ParseToTwips(reader.Value);
						break;
					case "name":
						cell.Name = reader.Value;
						break;
					case "rowHeader":
						cell.RowHeader = reader.Value;
						break;
					case "columnHeader":
						cell.ColumnHeader = reader.Value;
						break;
					case "overrideStyle":
						cell.OverrideStyle = reader.Value;
						break;
					case "conditionField":
						field = FieldReference.Parse(reader.Value);
						break;
					case "conditionField2":
						field2 = FieldReference.Parse(reader.Value);
						break;
					case "styleEE":
						styleEE = new Style(reader.Value);
						break;
					case "styleEG":
						styleEG = new Style(reader.Value);
						break;
					case "styleEL":
						styleEL = new Style(reader.Value);
						break;
					case "styleGE":
						styleGE = new Style(reader.Value);
						break;
					case "styleGG":
						styleGG = new Style(reader.Value);
						break;
					case "styleGL":
						styleGL = new Style(reader.Value);
						break;
					case "styleLE":
						styleLE = new Style(reader.Value);
						break;
					case "styleLG":
						styleLG = new Style(reader.Value);
						break;
					case "styleLL":
						styleLL = new Style(reader.Value);
						break;
					case "suppress":
						cell.AutoSuppress = true;
						break;
					}
				}
			if (!field.IsEmpty) {
				// Both condition fields are set to mainTable, whatever table the attribute named.
				field.Table = mainTable;
				if (field2.IsEmpty) {
					var setters = new List<KeyValuePair<string, IEnumerable<Setter>>>();
					// With one field only the styleEE, styleGE and styleLE styles are used, keyed
					// "=0", ">0" and "<0"; the other six are ignored.
					if (styleEE != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("=0", styleEE.Setters));
					if (styleGE != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>(">0", styleGE.Setters));
					if (styleLE != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("<0", styleLE.Setters));
					cell.Trigger = new OneFieldTrigger(setters) {
						Field = field
						};
					}
				else {
					field2.Table = mainTable;
					// With two fields each non-null style is keyed by its two-letter suffix, one
					// letter per field, as "EE" through "LL".
					var setters = new List<KeyValuePair<string, IEnumerable<Setter>>>();
					if (styleEE != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("EE", styleEE.Setters));
					if (styleEG != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("EG", styleEG.Setters));
					if (styleEL != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("EL", styleEL.Setters));
					if (styleGE != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("GE", styleGE.Setters));
					if (styleGG != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("GG", styleGG.Setters));
					if (styleGL != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("GL", styleGL.Setters));
					if (styleLE != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("LE", styleLE.Setters));
					if (styleLG != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("LG", styleLG.Setters));
					if (styleLL != null) setters.Add(new KeyValuePair<string, IEnumerable<Setter>>("LL", styleLL.Setters));
					cell.Trigger = new TwoFieldsTrigger(setters) {
						Field1 = field,
						Field2 = field2
						};
					}
				}
			if (ReadToDescendant()) {
				ReadTriggerAndBindings(cell);
				cellBuilder.Start(cell);
				// ReadTriggerAndBindings may have used every child, leaving the reader on the
				// cell's end tag; in that case there is no content to read.
				if (reader.NodeType != XmlNodeType.EndElement) ReadCellContent();
				}
			}

		/// <summary>
		/// Walks mixed content from the current node onward until the depth falls below the first
		/// node's depth, feeding cellBuilder. Start tags of b, i and u set formatting flags and
		/// their end tags clear them. An empty &lt;b/&gt; has no end tag and sets nothing. Objects
		/// are added through AddContent, and text becomes formatted TextRuns. Handlers that read
		/// children leave the reader further on, and reader.Read continues from there.
		/// </summary>
		private void ReadCellContent() {
			int level = reader.Depth;
			do {
				switch (reader.NodeType) {
					case XmlNodeType.Element:
						var elementName = reader.Name;
						switch (elementName) {
							case "img":
								var image = new ImageObject();
								cellBuilder.AddContent(image);
								ReadExternalObject(image);
								break;
							case "mapImage":
								var map = new MapImageObject();
								cellBuilder.AddContent(map);
								ReadExternalObject(map);
								break;
							case "chart":
								var chart = new ChartObject();
								cellBuilder.AddContent(chart);
								ReadChart(chart);
								break;
							case "currDate":
								var date = new CurrentDateObject();
								cellBuilder.AddContent(date);
								while (reader.MoveToNextAttribute()) {
									if (reader.Name == "m") {
										string format = reader.Value;
										// Only formats with a "d-" prefix are used, with the
										// prefix removed, so "d-yyyy-MM-dd" becomes "yyyy-MM-dd".
										if (format.StartsWith("d-")) date.Format = format.Substring(2);
										}
									}
								break;
							case "currPage":
								cellBuilder.AddContent(new PageNumber());
								break;
							case "d":
								cellBuilder.AddContent(ReadFieldObject());
								break;
							case "reportTitle":
								cellBuilder.AddContent(new ReportSubtitle());
								break;
							case "reportTitle2":
								cellBuilder.AddContent(new ReportSubtitle2());
								break;
							case "reportName":
								cellBuilder.AddContent(new ReportTitle());
								break;
							case "text":
								var label = new ReportVariableReference();
								cellBuilder.AddContent(label);
								while (reader.MoveToNextAttribute())
									if (reader.Name == "name") label.VariableName = reader.Value;
								break;
							case "groupCount":
								cellBuilder.AddContent(new GroupCount());
								break;
							case "subtable":
								var subtable = new SubtableObject();
								cellBuilder.AddContent(subtable);
								ReadSubtableAttributes(subtable);
								// ReadSubtableAttributes left the reader on an attribute.
								// Returning to the element lets ReadTable scan all attributes from
								// the start. The inner table's height and suppress flag are not
								// used here.
								reader.MoveToElement();
								var innerTable = new Table();
								subtable.Subtable = innerTable;
								int totalHeight;
								bool suppress;
								ReadTable(innerTable, out totalHeight, out suppress);
								break;
							case "b":
								if (!reader.IsEmptyElement) cellBuilder.Bold = true;
								break;
							case "i":
								if (!reader.IsEmptyElement) cellBuilder.Italic = true;
								break;
							case "u":
								if (!reader.IsEmptyElement) cellBuilder.Underline = true;
								break;
							case "br":
								cellBuilder.AddInline(new Br());
								break;
							case "a":
								var hyperlink = new HyperlinkObject();
								// Inlines read until the matching end tag go into the hyperlink
								// instead of the cell's text.
								cellBuilder.StartHyperlink(hyperlink);
								while (reader.MoveToNextAttribute())
									switch (reader.Name) {
										case "hreff":
											// "hreff" takes the URL from a data field. "href" with
											// a "reportVariable:" prefix binds to a variable, so
											// "reportVariable:Site" gives "Site"; any other href
											// is a literal URL.
											hyperlink.UrlSource = HyperlinkUrlSource.Field;
											hyperlink.UrlField = FieldReference.Parse(reader.Value);
											break;
										case "href":
											string v = reader.Value;
											if (v.StartsWith("reportVariable:", StringComparison.Ordinal)) {
												hyperlink.UrlSource = HyperlinkUrlSource.Variable;
												hyperlink.UrlVariable = v.Substring("reportVariable:".Length);
												}
											else hyperlink.Url = v;
											break;
										}
								break;
							case "swf":
								var flash = new SwfObject();
								cellBuilder.AddContent(flash);
								ReadExternalObject(flash, ReadSwfContent);
								break;
							}
						continue;
					case XmlNodeType.EndElement:
						var name = reader.Name;
						switch (name) {
							case "b":
								cellBuilder.Bold = false;
								break;
							case "i":
								cellBuilder.Italic = false;
								break;
							case "u":
								cellBuilder.Underline = false;
								break;
							case "a":
								cellBuilder.EndHyperlink();
								break;
							}
						continue;
					case XmlNodeType.Text:
					case XmlNodeType.SignificantWhitespace:
						cellBuilder.AddInline(new TextRun {Text = reader.Value});
						break;
					}
				} while (reader.Read() && reader.Depth >= level);
			}

		/// <summary>
		/// Called with the reader on the swf element's first child left by ReadTriggerAndBindings.
		/// Each "text" child adds a variable name and each "d" child adds a field from its "f"
		/// attribute.
		/// </summary>
		private void ReadSwfContent(SwfObject swf) {
			do {
				switch (reader.Name) {
					case "text":
						swf.Variables.Add(reader.GetAttribute("name"));
						break;
					case "d":
						swf.Fields.Add(FieldReference.Parse(reader.GetAttribute("f")));
						break;
					}
				} while (ReadToSibling());
			}

		/// <summary>
		/// Builds a FieldObject from a "d" element: the field, formatting, summary, zero and
		/// negative display strings, and offsets and scales converted from points to twips. A field
		/// whose name is in SpecialFieldObject.StandardNames returns a SpecialFieldObject instead,
		/// keeping only the field and not reading children.
		/// </summary>
		private Content ReadFieldObject() {
			var field = new FieldObject();
			string format = null;
			int decimals = -1;
			bool currencySymbol = false, percentSymbol = false, thousands = true;
			while (reader.MoveToNextAttribute()) {
				var attr = reader.Name;
				switch (attr) {
					case "f":
						field.Field = FieldReference.Parse(reader.Value);
						break;
					case "m":
						format = reader.Value;
						break;
					case "decimals":
						decimals = int.Parse(reader.Value);
						break;
					case "thousands":
						thousands = reader.Value != "false";
						break;
					case "symbol":
						switch (reader.Value) {
							case "currency":
								currencySymbol = true;
								break;
							case "percent":
								percentSymbol = true;
								break;
							}
						break;
					case "summary":
						switch (reader.Value) {
							case "sum":
								field.SummaryType = SummaryType.Sum;
								break;
							case "last":
								field.SummaryType = SummaryType.Last;
								break;
							}
						break;
					case "lessThanZero":
						field.LessThanZeroString = reader.Value;
						break;
					case "equalToZero":
						field.EqualToZeroString = reader.Value;
						break;
					case "offsetX":
						field.OffsetX = ParseToTwips(reader.Value);
						break;
					case "offsetY":
						field.OffsetY = ParseToTwips(reader.Value);
						break;
					case "scaleX":
						field.ScaleX = ParseToTwips(reader.Value);
						break;
					case "scaleY":
						field.ScaleY = ParseToTwips(reader.Value);
						break;
					}
				}
			FieldReference f = field.Field;
			if (SpecialFieldObject.StandardNames.Contains(f.Name)) return new SpecialFieldObject {Field = f};
			// An explicit "m" format wins. Otherwise a format is built only when decimals was
			// given, with thousands separators on unless thousands="false".
			if (format == null && decimals >= 0) format = FormatHelper.Create(decimals, currencySymbol, percentSymbol, thousands);
			if (format != null) field.Format = format;
			if (ReadToDescendant()) {
				ReadTriggerAndBindings(field);
				// A "script" child following any trigger and bindings supplies the field's script
				// text.
				if (reader.Name == "script") field.Script = reader.ReadElementContentAsString();
				}
			return field;
			}

		/// <summary>
		/// Converts a setter's attribute text to the property's type. Colors go through
		/// Style.ColorFromString, and an empty FileSource path gives null. Everything else uses
		/// Convert.ChangeType with the invariant culture, so "12.5" for a double gives 12.5.
		/// </summary>
		private object ParseValue(string value, Type type) {
			if (type == typeof(Color)) {
				Color c;
				Style.ColorFromString(value, out c);
				return c;
				}
			if (type == typeof(FileSource)) {
				if (value == "") return null;
				return FileSource.Create(sourceDirectory, value);
				}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}

		/// <summary>
		/// Reads a "chart" element: attribute settings, then title, legend, axes, background image
		/// and series children. Width and height are parsed with Utilities.TryParse and stored as
		/// parsed, without the twips conversion used elsewhere.
		/// </summary>
		private void ReadChart(ChartObject chart) {
			FieldReference labelsSourceField = FieldReference.Empty;
			while (reader.MoveToNextAttribute()) {
				var attr = reader.Name;
				switch (attr) {
					case "backColor":
						chart.BackColor = ChartObject.ColorFromString(reader.Value);
						break;
					case "barBorders":
						chart.BarBorders = bool.Parse(reader.Value);
						break;
					case "CustomPercentFormat":
						chart.CustomPercentFormat = reader.Value;
						break;
					case "CustomValueFormat":
						chart.CustomValueFormat = reader.Value;
						break;
					case "dataLabels":
						LabelParts dataLabels;
						if (Enum.TryParse(reader.Value, out dataLabels)) chart.DataLabels = dataLabels;
						break;
					case "dataLabelsStyle":
						chart.DataLabelsStyle.LocalStyle = new Style(reader.Value);
						break;
					case "height":
						float h;
						if (Utilities.TryParse(reader.Value, out h)) chart.Height = h;
						break;
					case "labelsSourceField":
						labelsSourceField = FieldReference.Parse(reader.Value);
						break;
					case "name":
						chart.Name = reader.Value;
						break;
					case "origin":
						double origin;
						if (Utilities.TryParse(reader.Value, out origin)) chart.Origin = origin;
						break;
					case "ReverseOrder":
						chart.ReverseOrder = true;
						break;
					case "seriesIn":
						if (string.Equals(reader.Value, "fields", StringComparison.OrdinalIgnoreCase))
							chart.Transpose = true;
						break;
					case "type":
						ChartType type;
						if (Enum.TryParse(reader.Value, out type)) chart.Type = type;
						break;
					case "view3D":
						chart.View3D = true;
						break;
					case "width":
						float w;
						if (Utilities.TryParse(reader.Value, out w)) chart.Width = w;
						break;
					}
				}
			if (ReadToDescendant()) {
				do {
					switch (reader.Name) {
						case "BackImage":
							// Steps inside BackImage so its text content can be decoded from
							// base64 into bytes.
							reader.ReadStartElement();
							chart.BackImage = Convert.FromBase64String(reader.ReadContentAsString());
							break;
						case "chartTitle":
							ReadChartTitle(chart.ChartTitle);
							break;
						// A "fields" child forms one series from its points. A "series" child
						// holds several series, each with its own points.
						case "fields":
							var newSeries = new ChartSeries();
							chart.Series.Add(newSeries);
							ReadChartPoints(newSeries.Points);
							break;
						case "legend":
							ReadChartLegend(chart.Legend);
							break;
						case "series":
							ReadChartSeries(chart);
							break;
						case "xAxis":
							ReadChartAxis(chart.XAxis);
							break;
						case "yAxis":
							ReadChartAxis(chart.YAxis);
							break;
						}
					} while (ReadToSibling());
				}
			// Applied after the children so the series exist; it goes to the first series only,
			// and is ignored when the chart has none.
			if (!labelsSourceField.IsEmpty && chart.Series.Count > 0) chart.Series[0].CaptionField = labelsSourceField;
			}

		private void ReadChartTitle(Title chartTitle) {
			while (reader.MoveToNextAttribute()) {
				var name = reader.Name;
				switch (name) {
					case "style":
						chartTitle.LocalStyle = new Style(reader.Value);
						break;
					case "text":
						chartTitle.Text = reader.Value;
						break;
					case "align":
						HorizontalAlignment align;
						if (Enum.TryParse(reader.Value, out align)) chartTitle.Align = align;
						break;
					}
				}
			}

		/// <summary>
		/// Each child of the current element becomes one point. Its optional "d" descendant's "f"
		/// attribute binds the point to a field, and Skip then moves past that element.
		/// </summary>
		private void ReadChartPoints(IList<ChartPoint> points) {
			if (!ReadToDescendant()) return;
			do {
				var point = new ChartPoint();
				points.Add(point);
				ReadChartPointAttributes(point);
				if (reader.ReadToDescendant("d") && reader.MoveToAttribute("f")) {
					point.Field = FieldReference.Parse(reader.Value);
					reader.Skip();
					}
				} while (ReadToSibling());
			}

		/// <summary>
		/// Leaves the reader back on the element so a following ReadChartPoints can call
		/// ReadToDescendant from it; ReadChartSeries relies on this.
		/// </summary>
		private void ReadChartPointAttributes(ChartPointBase point) {
			if (reader.MoveToFirstAttribute()) {
				do {
					var attr = reader.Name;
					switch (attr) {
						case "Text":
							point.Text = reader.Value;
							break;
						case "color":
							point.Color = ChartObject.ColorFromString(reader.Value);
							break;
						case "color2":
							point.Color2 = ChartObject.ColorFromString(reader.Value);
							break;
						case "CaptionField":
							point.CaptionField = FieldReference.Parse(reader.Value);
							break;
						case "thickness":
							double d;
							if (Utilities.TryParse(reader.Value, out d)) point.Thickness = d;
							break;
						}
					} while (reader.MoveToNextAttribute());
				reader.MoveToElement();
				}
			}

		private void ReadChartLegend(ChartLegend legend) {
			while (reader.MoveToNextAttribute()) {
				var name = reader.Name;
				switch (name) {
					case "style":
						legend.LocalStyle = new Style(reader.Value);
						break;
					case "hasBorder":
						legend.HasBorder = bool.Parse(reader.Value);
						break;
					case "labelParts":
						LabelParts parts;
						if (Enum.TryParse(reader.Value, out parts)) legend.LabelParts = parts;
						break;
					case "placement":
						LegendPlacement placement;
						if (Enum.TryParse(reader.Value, out placement)) legend.LegendPlacement = placement;
						break;
					case "placementOffset":
						legend.PlacementOffset = int.Parse(reader.Value);
						break;
					}
				}
			}

		private void ReadChartSeries(ChartObject chart) {
			if (!ReadToDescendant()) return;
			do {
				var newSeries = new ChartSeries();
				chart.Series.Add(newSeries);
				ReadChartPointAttributes(newSeries);
				ReadChartPoints(newSeries.Points);
				} while (ReadToSibling());
			}

		private void ReadChartAxis(ChartAxis axis) {
			while (reader.MoveToNextAttribute()) {
				var attr = reader.Name;
				switch (attr) {
					case "style":
						axis.LocalStyle = new Style(reader.Value);
						break;
					case "labelsAngle":
						axis.LabelsAngle = int.Parse(reader.Value);
						break;
					case "placement":
						AxisPlacement placement;
						if (Enum.TryParse(reader.Value, out placement)) axis.Placement = placement;
						break;
					case "ticks":
						// The presence of "ticks" turns ticks off, whatever its value.
						axis.Ticks = false;
						break;
					case "gridlines":
						bool gridlines;
						if (bool.TryParse(reader.Value, out gridlines)) axis.Gridlines = gridlines;
						break;
					case "gridlinesCentered":
						if (bool.TryParse(reader.Value, out gridlines)) axis.GridlinesCentered = gridlines;
						break;
					}
				}
			if (ReadToDescendant()) {
				do {
					if (reader.Name == "title") ReadChartTitle(axis.Title);
					} while (ReadToSibling());
				}
			}

		/// <summary>
		/// Builds a cell's content as nodes arrive. A single object becomes the cell's Content
		/// directly. The first inline, or a second object, turns the content into a TextObject,
		/// wrapping any earlier object in an InlineContainer. The stack's top is the list receiving
		/// inlines; a hyperlink pushes its own list. Example: &lt;img/&gt;Total gives a TextObject
		/// holding [InlineContainer(img), TextRun "Total"].
		/// </summary>
		private class CellContentBuilder {
			private readonly Stack<IList<TextInline>> inlines = new Stack<IList<TextInline>>(2);
			private TableCell cell;

			public bool Bold { get; set; }
			public bool Italic { get; set; }
			public bool Underline { get; set; }

			/// <summary>
			/// Must be called before each cell's content so inlines and formatting from the
			/// previous cell do not carry over.
			/// </summary>
			public void Start(TableCell cell) {
				this.cell = cell;
				inlines.Clear();
				ClearFormatting();
				}

			public void AddContent(Content content) {
				if (cell.Content == null) cell.Content = content;
				else AddInline(new InlineContainer {Content = content});
				}

			/// <summary>
			/// The current bold, italic and underline flags are stamped onto each inline as it is
			/// added.
			/// </summary>
			public void AddInline(TextInline inline) {
				EnsureTextObject();
				if (Bold) inline.IsBold = true;
				if (Italic) inline.IsItalic = true;
				if (Underline) inline.IsUnderlined = true;
				inlines.Peek().Add(inline);
				}

			/// <summary>
			/// The link is added to the current list, then becomes the target for later inlines.
			/// Formatting flags are cleared, and EndHyperlink does not restore them.
			/// </summary>
			public void StartHyperlink(HyperlinkObject hyperlink) {
				AddInline(hyperlink);
				inlines.Push(hyperlink.Inlines);
				ClearFormatting();
				}

			/// <summary>
			/// Runs only when no inline list exists yet. It replaces the cell's Content with a new
			/// TextObject, keeping any earlier object as the first inline.
			/// </summary>
			private void EnsureTextObject() {
				if (inlines.Count > 0) return;
				var text = new TextObject();
				Content content = cell.Content;
				cell.Content = text;
				if (content != null) text.Inlines.Add(new InlineContainer {Content = content});
				inlines.Push(text.Inlines);
				}

			private void ClearFormatting() {
				Bold = false;
				Italic = false;
				Underline = false;
				}

			public void EndHyperlink() { inlines.Pop(); }
			}
		}
	}
