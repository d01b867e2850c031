/*
 * Converts a ReportTemplate into an XML document rooted at HTMLextReport, and copies any image,
 * swf and setter files it refers to into the target container under unique names. Write first
 * normalizes the template, then emits the root attributes, the queries, the defaults and the
 * sections in that order, and closes the writer in a finally block even when writing throws.
 * Sections lead to tables, rows and cells, and cells lead to inline text and typed content.
 * WriteTableCell stores the current cell in a field that writeChartObject later reads for the
 * chart size. When the template version is below 10.1, sections, sorting and number formats are
 * written in a legacy layout.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace dalraRa.ReportingCoreBase
{
 
/// <summary>
/// Holds the file-name bookkeeping across calls, so a writer instance copies each distinct source
/// file at most once. It rewrites file references in the template to point at the copies in the
/// target container.
/// </summary>
public class HTMLextWriter : HtmlExt
{
    private ReportTemplate reportTemplate;
    private FileContainer targetDirectory;
    private XmlWriter output;
    private TableCell tableCell;
    /// <summary>
    /// Starts at 10.1 but is replaced by the template's version in Write. Every version check
    /// compares against 10.1.
    /// </summary>
    private Version version = new Version(10, 1);
    /// <summary>
    /// Maps each source already seen to the name it was saved under, so later references reuse that
    /// name instead of copying again.
    /// </summary>
    private Dictionary<FileSource, string> fileNameBySource = new Dictionary<FileSource, string>();
    /// <summary>
    /// Case-insensitive, so once "Logo.png" is used, "logo.png" also counts as taken and gets a
    /// numbered name.
    /// </summary>
    private HashSet<string> usedFileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Creates report.xml inside the container. Because CloseOutput is set, the Close in Write also
    /// closes the stream that Create returned.
    /// </summary>
    public HTMLextWriter(FileContainer targetDirectory)
    {
        this.targetDirectory = targetDirectory;

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.OmitXmlDeclaration = true;
        settings.Indent = true;
        settings.CloseOutput = true;

        output = XmlWriter.Create(targetDirectory.Create("report.xml"), settings);
    }
    /// <summary>
    /// Writes into a caller-supplied writer. Write closes it in its finally block, so it cannot be
    /// reused afterwards.
    /// </summary>
    public HTMLextWriter(XmlWriter output, FileContainer directory)
    {
        targetDirectory = directory;
        this.output = output;
    }

    /// <summary>
    /// Mutates the template. purge clears and rewrites parts of it, and image, swf and setter
    /// sources are replaced by their copies. The root element opened by writeRootElement stays open
    /// through writeQuery, writeDefaults and writeSections and is closed just before the finally.
    /// </summary>
    public void Write(ReportTemplate template)
    {
        reportTemplate = template;
        version = reportTemplate.Version;

        purge();

        try
        {
            writeRootElement();
            writeQuery();
            writeDefaults();
            writeSections();
            output.WriteEndElement();
        }
        finally
        {
            output.Close();
        }
    }

    /// <summary>
    /// Brackets the changes in BeginInit/EndInit, with EndInit in finally so the template leaves
    /// init mode even on failure. For legacy versions, each field reference is rebuilt from its
    /// Name alone.
    /// </summary>
    private void purge()
    {
        reportTemplate.BeginInit();
        try
        {
            reportTemplate.ClearValue(ReportTemplate.ViewStyleProperty);
            reportTemplate.Purge();

            if (version < new Version(10, 1))
            {
                TreeHelper.UpdateFields(reportTemplate, r => new FieldReference(r.Name));
            }
        }
        finally
        {
            reportTemplate.EndInit();
        }
    }

    /// <summary>
    /// Only locally set values are written; inherited or default values produce no attribute. The
    /// stored value is unboxed as an int twip count and converted to points by Twips.ToPtString.
    /// </summary>
    private void writeTwipsAttribute(string name, ReportElement element, ReportProperty property)
    {
        object value = element.GetLocalValue(property);
        if (value == ReportProperty.UnsetValue)
            return;

        output.WriteAttributeString(name, Twips.ToPtString((int)value));
    }
    /// <summary>
    /// Uses the invariant culture with up to two decimals, so 1.5f gives "1.5", 1.256f gives "1.26"
    /// and 2f gives "2".
    /// </summary>
    private void writeFloatAttribute(string name, ReportElement element, ReportProperty property)
    {
        object value = element.GetLocalValue(property);
        if (value == ReportProperty.UnsetValue)
            return;

        output.WriteAttributeString(name, ((float)value).ToString("0.##", CultureInfo.InvariantCulture));
    }
    /// <summary>
    /// For enum values this writes the lowercased member name, for example an alignment member
    /// named Center becomes "center".
    /// </summary>
    private void writeStringLowercaseAttribute(string name, ReportElement element, ReportProperty property)
    {
        object value = element.GetLocalValue(property);
        if (value == ReportProperty.UnsetValue)
            return;

        output.WriteAttributeString(name, value.ToString().ToLowerInvariant());
    }
    /// <summary>
    /// Skips both unset and null values. This overload reads a property; the string overload
    /// further down only skips null.
    /// </summary>
    private void writeStringAttribute(string name, ReportElement element, ReportProperty property)
    {
        object value = element.GetLocalValue(property);
        if (value == ReportProperty.UnsetValue || value == null)
            return;

        output.WriteAttributeString(name, value.ToString());
    }
    /// <summary>
    /// Always writes the attribute, unlike the property-based helpers, which skip unset values.
    /// </summary>
    private void writeNumericAttribute(string name, int twips)
    {
        output.WriteAttributeString(name, Twips.ToPtString(twips));
    }
    /// <summary>
    /// Opens the root element and leaves it open. Write closes it after the sections.
    /// </summary>
    private void writeRootElement()
    {
        output.WriteStartElement("HTMLextReport");

        writeStringAttribute("version", reportTemplate, ReportTemplate.VersionProperty);

        PageSetup ps = reportTemplate.PageSetup;
        // A custom page size is written as width "x" height in points. Any other size is written
        // as its lowercased enum name.
        string size;
        if (ps.Size == ReportPageSize.Custom)
        {
            size = Twips.ToPtString(ps.Width) + "x" + Twips.ToPtString(ps.Height);
        }
        else
        {
            size = ps.Size.ToString().ToLower();
        }
        output.WriteAttributeString("pagesize", size);
        output.WriteAttributeString("orientation", ps.Landscape ? "landscape" : "portrait");

        Thick margin = ps.Margin;
        // Margins are always written, even when zero.
        writeNumericAttribute("left", margin.Left);
        writeNumericAttribute("right", margin.Right);
        writeNumericAttribute("top", margin.Top);
        writeNumericAttribute("bottom", margin.Bottom);

        string mainTable = reportTemplate.MainTable;
        if (!string.IsNullOrEmpty(mainTable))
        {
            output.WriteAttributeString("mainTable", mainTable);
        }

        CompatibilityFlags compatibility = reportTemplate.Compatibility;
        if (compatibility != CompatibilityFlags.None)
        {
            // The flags are written in hex, for example a combined value of 10 becomes "0xa". None
            // writes no attribute.
            output.WriteAttributeString("compatibility", "0x" + ((int)compatibility).ToString("x"));
        }

        writeStyle(reportTemplate, "style");
    }
    /// <summary>
    /// align is read through GetValue, so the effective value, default included, is always written.
    /// lineSpacing appears only when set locally on the template.
    /// </summary>
    private void writeDefaults()
    {
        output.WriteStartElement("def");

        output.WriteAttributeString("align", reportTemplate.GetValue(TableCell.AlignProperty).ToString().ToLower());
        writeFloatAttribute("lineSpacing", reportTemplate, ReportTemplate.LineSpacingProperty);

        output.WriteEndElement();
    }
    /// <summary>
    /// Legacy output uses only the first query, so Queries needs at least one entry. It writes sort
    /// and group elements even when they are empty. Newer output wraps every query and skips empty
    /// parts.
    /// </summary>
    private void writeQuery()
    {
        if (version < new Version(10, 1))
        {
            ReportDataQuery query = reportTemplate.Queries[0];

            output.WriteStartElement("sort");
            foreach (Sorting sorting in query.Sortings)
            {
                output.WriteStartElement("field");
                output.WriteAttributeString("name", sorting.Field.Name);
                output.WriteAttributeString("order", sorting.Order.ToString());

                if (sorting.DataType != null)
                {
                    output.WriteAttributeString("data-type", sorting.DataType);
                }

                output.WriteEndElement();
            }
            output.WriteEndElement();

            output.WriteStartElement("group");
            foreach (FieldReference groupField in query.GroupBy)
            {
                output.WriteStartElement("field");
                output.WriteAttributeString("name", groupField.Name);
                output.WriteEndElement();
            }
            output.WriteEndElement();
        }
        else
        {
            output.WriteStartElement("queries");
            foreach (ReportDataQuery query in reportTemplate.Queries)
            {
                output.WriteStartElement("query");
                if (query.Name != null)
                {
                    output.WriteAttributeString("name", query.Name);
                }
                if (query.Table != null)
                {
                    output.WriteAttributeString("table", query.Table);
                }

                writeArrayAttribute("groupBy", query.GroupBy);

                // A negative MaxRowCount writes no max attribute.
                if (query.MaxRowCount >= 0)
                {
                    output.WriteAttributeString("max", query.MaxRowCount.ToString());
                }

                if (query.Sortings.Count > 0)
                {
                    output.WriteStartElement("sort");
                    foreach (Sorting sorting in query.Sortings)
                    {
                        output.WriteStartElement("field");
                        // Here the field is written through ToString, while the legacy branch
                        // above writes Field.Name.
                        output.WriteAttributeString("name", sorting.Field.ToString());
                        output.WriteAttributeString("order", sorting.Order.ToString());
                        output.WriteEndElement();
                    }
                    output.WriteEndElement();
                }

                foreach (DataJoin join in query.Joins)
                {
                    output.WriteStartElement("join");
                    output.WriteAttributeString("table", join.Table);
                    writeArrayAttribute("key", join.Key);
                    writeArrayAttribute("to", join.To);
                    output.WriteEndElement();
                }

                output.WriteEndElement();
            }
            output.WriteEndElement();
        }
    }

    /// <summary>
    /// Joins the items' ToString values with commas and drops the trailing comma by shortening the
    /// builder. ["A","B"] builds "A,B," and writes "A,B". An empty sequence writes no attribute at
    /// all.
    /// </summary>
    private void writeArrayAttribute(string name, System.Collections.IEnumerable value)
    {
        var sb = new System.Text.StringBuilder();
        foreach (var item in value)
        {
            sb.Append(item.ToString() + ",");
        }

        if (sb.Length > 0)
        {
            sb.Length--;
            output.WriteAttributeString(name, sb.ToString());
        }
    }

    /// <summary>
    /// Consecutive sections with an equal SectionKey (type, query, level) share one section
    /// element. A new element is opened only when the key changes, and the previous one is closed
    /// first. prevKey starts null, so the first section always opens an element, and the last one
    /// is closed after the loop.
    /// </summary>
    private void writeSections()
    {
        SectionKey? prevKey = null;
        int maxLevel = 0;

        foreach (var section in reportTemplate.Sections)
        {
            var key = new SectionKey(section);
            if (!Equals(key, prevKey))
            {
                if (prevKey.HasValue)
                    output.WriteEndElement();

                output.WriteStartElement("section");
                prevKey = key;
                var type = section.Type;
                var level = section.Level;

                // maxLevel is the highest level seen so far. A Group section is a header when its
                // level is at least maxLevel, otherwise a footer. Trace for Group 0, Group 1,
                // Details, Group 1, Group 0: ReportHeader; GroupHeader with maxLevel 1; Details
                // sets level and maxLevel to int.MaxValue; then GroupFooter and ReportFooter. So
                // every group after Details is written as a footer.
                if (version < new Version(10, 1))
                {
                    // convert new section types/dimensions to legacy ones

                    // Group + level == 0   -> ReportHeader/Footer
                    // Group + level > 0    -> GroupHeader/Footer
                    // DetailsHeader        -> Details
                    switch (type)
                    {
                        case SectionType.Details:
                        case SectionType.DetailsHeader:
                            level = int.MaxValue;
                            output.WriteAttributeString("type", SectionType.Details.ToString());
                            break;

                        case SectionType.PageHeader:
                        case SectionType.PageFooter:
                            output.WriteAttributeString("type", type.ToString());
                            break;

                        case SectionType.Group:
                            if (level == 0)
                            {
                                if (level >= maxLevel)
                                    output.WriteAttributeString("type", "ReportHeader");
                                else
                                    output.WriteAttributeString("type", "ReportFooter");
                            }
                            else
                            {
                                if (level >= maxLevel)
                                    output.WriteAttributeString("type", "GroupHeader");
                                else
                                    output.WriteAttributeString("type", "GroupFooter");
                            }
                            break;
                    }

                    // Group level n takes its field name from GroupBy[n - 1] of the first query
                    // whose Name equals the section's query. First throws
                    // InvalidOperationException when no query matches.
                    if (level > 0 && type == SectionType.Group)
                    {
                        string fieldName =
                            reportTemplate.Queries.Where(d => d.Name == section.Query).First().GroupBy[level - 1].Name;
                        output.WriteAttributeString("fieldName", fieldName);
                    }

                    if (level > maxLevel)
                        maxLevel = level;
                }
                else
                {
                    // The newer layout writes the type name directly, level only when it is above
                    // zero, and query only when it is set locally.
                    output.WriteAttributeString("type", type.ToString());

                    if (level > 0)
                    {
                        output.WriteAttributeString("level", level.ToString());
                    }
                    writeStringAttribute("query", section, Section.QueryProperty);
                }
            }

            // Page breaks, lines, the table and floating objects are written for every section,
            // including sections merged into an element opened by an earlier one.
            if (section.PageBreakBefore)
            {
                output.WriteElementString("pageBreak", null);
            }
            if (section.TopLine)
            {
                writeHr(section.TopLineThickness, section.TopLineColor);
            }

            writeTable(section);

            // Only image and swf floating objects are supported. Any other content type throws
            // InvalidOperationException.
            foreach (FloatingElement element in section.Objects)
            {
                switch (element.ContentType)
                {
                    case ContentType.Image:
                        writeStaticImage((ImageObject)element);
                        break;

                    case ContentType.Swf:
                        writeSwf((SwfObject)element);
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }

            if (section.BottomLine)
            {
                writeHr(section.BottomLineThickness, section.BottomLineColor);
            }
            if (section.PageBreakAfter)
            {
                output.WriteElementString("pageBreak", null);
            }
        }

        if (prevKey.HasValue)
            output.WriteEndElement();
    }

    /// <summary>
    /// The line is written as an hr whose height is the thickness in points and whose background
    /// color comes from a Style string.
    /// </summary>
    private void writeHr(int thickness, Color color)
    {
        output.WriteStartElement("hr");
        writeNumericAttribute("height", thickness);

        Style style = new Style();
        style.BackColor = color;

        output.WriteAttributeString("style", style.ToString());
        output.WriteEndElement();
    }

    /// <summary>
    /// Null gives null. On the first sight of a source, a unique name is generated and recorded,
    /// and the file is copied unless the destination already equals the source. Later sights only
    /// build a FileSource for the recorded name, with no copy.
    /// </summary>
    private FileSource saveFileSource(FileSource source)
    {
        if (source == null)
            return null;

        string fileName;
        FileSource dest = null;
        if (!fileNameBySource.TryGetValue(source, out fileName))
        {
            fileName = generateImageFileName(source.FileName);
            fileNameBySource.Add(source, fileName);
            usedFileNames.Add(fileName);

            dest = FileSource.Create(targetDirectory, fileName);

            if (!Equals(source, dest))
            {
                targetDirectory.Copy(source.Directory, source.FileName, fileName);
            }
        }
        else
        {
            dest = FileSource.Create(targetDirectory, fileName);
        }

        return dest;
    }

    /// <summary>
    /// The image's Source is replaced by the copy, so the template now refers to the target
    /// container. A floating image gets position and size; an image inside a cell gets size only.
    /// </summary>
    private void writeStaticImage(ImageObject image)
    {
        FileSource savedFile = saveFileSource(image.Source);
        image.Source = savedFile;

        output.WriteStartElement("img");
        if (savedFile != null)
            output.WriteAttributeString("src", savedFile.FileName);

        if (image.Parent is TableCell == false)
        {
            writeFloatingElementAttributes(image);
        }
        else
        {
            writeImageSize(image);
        }

        writeTrigger(image.Trigger);

        output.WriteEndElement();
    }

    /// <summary>
    /// Keeps the extension and falls back to "image" when the base name is empty or has invalid
    /// characters. If "logo.png" is taken, the result is "logo (2).png". If the source is "logo
    /// (2).png" and that is taken, the regex splits off base "logo" and counter 2, and numbering
    /// starts at "logo (3).png". It throws only if every counter up to int.MaxValue is used.
    /// </summary>
    private string generateImageFileName(string src)
    {
        string ext = Path.GetExtension(src);
        string fileName = Path.GetFileNameWithoutExtension(src);

        if (string.IsNullOrEmpty(fileName) || !checkFileName(fileName))
        {
            fileName = "image";
        }

        var result = fileName + ext;
        if (!usedFileNames.Contains(result))
            return result;

        string baseName;
        int round;

        var m = Regex.Match(fileName, @"(.+?)\s\((\d+)\)$");
        if (!m.Success)
        {
            baseName = fileName;
            round = 2;
        }
        else
        {
            baseName = m.Groups[1].Value;
            round = int.Parse(m.Groups[2].Value) + 1;
        }
        // Advances the counter until usedFileNames lacks the candidate. The caller adds the chosen
        // name, so this method does not reserve it.
        for (int i = round; i < int.MaxValue; i++)
        {
            result = string.Format("{0} ({1}){2}", baseName, i, ext);
            if (!usedFileNames.Contains(result))
                return result;
        }

        throw new ArgumentException("Unable to generate valid file name for '" + src + "'");
    }

    /// <summary>
    /// Writes width and height only when set locally, converted from twips to points.
    /// </summary>
    private void writeImageSize(ImageObject image)
    {
        writeTwipsAttribute("width", image, FloatingElement.WidthProperty);
        writeTwipsAttribute("height", image, FloatingElement.HeightProperty);
    }

    /// <summary>
    /// Writes attributes and rows into a table element the caller has already opened. Non-normal
    /// tables show fixed plus dynamic columns, capped at ColumnCount: 2 fixed and 3 dynamic in a
    /// 4-column table show 4. A single-cell table whose cell holds a subtable other than the
    /// section's table is replaced by that subtable. The subtable is written recursively into the
    /// same element and flagged with dynamicRows and subtable.
    /// </summary>
    private void writeTable(Section section, Table table)
    {
        int columnCount;
        if (table.Type == TableType.Normal)
        {
            columnCount = table.ColumnCount;
        }
        else
        {
            columnCount = table.FixedColumnCount + table.DynamicColumnCount;
            if (columnCount > table.ColumnCount)
                columnCount = table.ColumnCount;

            output.WriteAttributeString("fixedColumns", table.FixedColumnCount.ToString());
            output.WriteAttributeString("dynamicColumns", table.DynamicColumnCount.ToString());
        }

        if (columnCount == 1 && table.RowCount == 1)
        {
            SubtableObject subtable = table[0, 0].Content as SubtableObject;
            if (subtable != null)
            {
                Table subtableTable = subtable.Subtable;

                if (!Equals(section.Table, subtableTable))
                {
                    output.WriteAttributeString("dynamicRows", "true");
                    output.WriteAttributeString("subtable", "true");
                    output.WriteAttributeString("source", subtable.DataTable);
                    writeTable(section, subtableTable);
                    return;
                }
            }
        }

        if (table.AutoSizeRows)
        {
            output.WriteAttributeString("autoSizeRows", "true");
        }
        if (!string.IsNullOrEmpty(table.AlternatingStyle))
        {
            output.WriteAttributeString("alternatingStyle", table.AlternatingStyle);
        }

        writeStringLowercaseAttribute("orientation", table, Table.OrientationProperty);

        // Offsets come from section.Table, not from the table parameter, so a substituted subtable
        // still gets the outer table's spaceBefore and left.
        var top = section.Table.Top;
        if (top != 0)
        {
            writeNumericAttribute("spaceBefore", top);
        }

        if (section.Table.Left != 0)
        {
            writeNumericAttribute("left", section.Table.Left);
        }

        writeTableSpaceAfter(section);

        if (section.Suppress)
        {
            output.WriteAttributeString("suppress", "true");
        }

        writeTableWidths(table);
        writeStyle(table, "style");

        // Row height is always written. Cells whose merge state is Dependent are skipped because
        // the spanning cell covers them with colspan and rowspan.
        for (int j = 0; j < table.RowCount; j++)
        {
            output.WriteStartElement("tr");

            writeNumericAttribute("height", table.Rows[j].Height);
            if (table.Rows[j].IsSuppressed)
            {
                output.WriteAttributeString("suppress", "true");
            }

            for (int i = 0; i < columnCount; i++)
            {
                TableCell cell = table[i, j];
                if (table.GetMergeState(i, j) != MergeState.Dependent)
                {
                    // In a one-column table, a subtable cell is written without a td. Its
                    // attributes attach to the open tr and its rows nest inside it.
                    if (columnCount == 1 && cell.Content is SubtableObject)
                    {
                        SubtableObject subtable = cell.Content as SubtableObject;
                        writeTable(section, subtable.Subtable);
                    }
                    else
                    {
                        WriteTableCell(cell);
                    }
                }
            }

            output.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes nothing when the element has no style or the style string is empty.
    /// </summary>
    private void writeStyle(ReportElement e, string attributeName = "style")
    {
        Style style = StyledElement.GetStyle(e);
        if (style == null)
            return;

        string str = style.ToString();
        if (!string.IsNullOrEmpty(str))
        {
            output.WriteAttributeString(attributeName, str);
        }
    }

    /// <summary>
    /// Every section gets a table element. With no table, it only carries the spaceAfter value.
    /// </summary>
    private void writeTable(Section section)
    {
        output.WriteStartElement("table");

        if (section.Table == null)
        {
            writeTableSpaceAfter(section);
        }
        else
        {
            writeTable(section, section.Table);
        }

        output.WriteEndElement();
    }

    /// <summary>
    /// Public entry point for a single cell. It sets the tableCell field first, because
    /// writeChartObject reads that field for the chart size. Spans are written only when they
    /// differ from 1, and suppress is written only when AutoSuppress is true.
    /// </summary>
    public void WriteTableCell(TableCell cell)
    {
        tableCell = cell;

        output.WriteStartElement("td");

        if (cell.ColumnSpan != 1)
        {
            output.WriteAttributeString("colspan", cell.ColumnSpan.ToString());
        }
        if (cell.RowSpan != 1)
        {
            output.WriteAttributeString("rowspan", cell.RowSpan.ToString());
        }

        writeStringLowercaseAttribute("align", cell, TableCell.AlignProperty);
        writeStringLowercaseAttribute("valign", cell, TableCell.VAlignProperty);

        if (cell.Indent != 0)
        {
            writeNumericAttribute("pad", cell.Indent);
        }
        if (!string.IsNullOrEmpty(cell.Name))
        {
            output.WriteAttributeString("name", cell.Name);
        }
        if (!string.IsNullOrEmpty(cell.RowHeader))
        {
            output.WriteAttributeString("rowHeader", cell.RowHeader);
        }
        if (!string.IsNullOrEmpty(cell.ColumnHeader))
        {
            output.WriteAttributeString("columnHeader", cell.ColumnHeader);
        }

        writeBoolAttribute("suppress", cell.AutoSuppress, false);
        writeStyle(cell, "style");

        if (!string.IsNullOrEmpty(cell.OverrideStyle))
        {
            output.WriteAttributeString("overrideStyle", cell.OverrideStyle);
        }

        writeTrigger(cell.Trigger);

        Content content = cell.Content;
        if (content is TextObject)
        {
            TextObject text = (TextObject)content;
            // Text with more than one inline gets xml:space="preserve" so whitespace between runs
            // survives. Single-inline text has no such marker.
            if (text.Inlines.Count > 1)
            {
                // output as is (don't rtrim) for complex multi-run text
                output.WriteAttributeString("xml", "space", null, "preserve");
                output.WriteWhitespace(null);
            }
            writeInlines(text.Inlines);
        }
        else
        {
            writeCellContent(content);
        }

        output.WriteEndElement();
    }

    /// <summary>
    /// The order of the type checks matters. MapImageObject is tested before ImageObject because a
    /// map image also passes the ImageObject test, and it would otherwise be written as a plain
    /// img. Null and unmatched types write nothing.
    /// </summary>
    private void writeCellContent(Content content)
    {
        if (content == null)
        {
            return;
        }
        else if (content is FieldObject)
        {
            writeFieldObject((FieldObject)content);
        }
        else if (content is MapImageObject)
        {
            writeMapImageObject((MapImageObject)content);
        }
        else if (content is ImageObject)
        {
            writeStaticImage((ImageObject)content);
        }
        else if (content is SpecialObject)
        {
            writeSpecialObject((SpecialObject)content);
        }
        else if (content is ChartObject)
        {
            writeChartObject((ChartObject)content);
        }
        else if (content is SubtableObject)
        {
            writeSubtableObject((SubtableObject)content);
        }
        else if (content is TextObject)
        {
            writeInlines(((TextObject)content).Inlines);
        }
        else if (content is SwfObject)
        {
            writeSwf((SwfObject)content);
        }
    }

    /// <summary>
    /// The file handling matches writeStaticImage: the Source is replaced by the copy. Only a
    /// floating swf gets position and size. Each variable becomes a text element and each field a d
    /// element.
    /// </summary>
    private void writeSwf(SwfObject swf)
    {
        FileSource source = saveFileSource(swf.Source);
        swf.Source = source;

        output.WriteStartElement("swf");
        if (source != null)
            output.WriteAttributeString("src", source.FileName);

        if (swf.Parent is TableCell == false)
        {
            writeFloatingElementAttributes(swf);
        }

        foreach (var name in swf.Variables)
        {
            output.WriteStartElement("text");
            output.WriteAttributeString("name", name);
            output.WriteEndElement();
        }

        foreach (var fieldRef in swf.Fields)
        {
            output.WriteStartElement("d");
            output.WriteAttributeString("f", fieldRef.ToString());
            output.WriteEndElement();
        }

        output.WriteEndElement();
    }
    private void writeFloatingElementAttributes(FloatingElement element)
    {
        writeTwipsAttribute("top", element, FloatingElement.TopProperty);
        writeTwipsAttribute("left", element, FloatingElement.LeftProperty);
        writeTwipsAttribute("width", element, FloatingElement.WidthProperty);
        writeTwipsAttribute("height", element, FloatingElement.HeightProperty);
    }

    /// <summary>
    /// The legacy format splits the format into decimals, an optional currency or percent symbol,
    /// and thousands, which is written only when false. Newer versions write the raw format string
    /// as m. Offset and scale attributes come from the floating position and size properties and
    /// appear only when set locally.
    /// </summary>
    private void writeFieldObject(FieldObject fieldObject)
    {
        output.WriteStartElement("d");
        output.WriteAttributeString("f", FieldReference.GetLocal(fieldObject));

        if (fieldObject.Format != null)
        {
            if (version < new Version(10, 1))
            {
                int decimals = FormatHelper.GetDecimals(fieldObject.Format);
                string currency = FormatHelper.GetIsCurrency(fieldObject.Format) ? "currency" :
                                  FormatHelper.GetIsPercent(fieldObject.Format) ? "percent" : null;
                bool thousands = FormatHelper.GetThousands(fieldObject.Format);

                output.WriteAttributeString("decimals", decimals.ToString());
                if (currency != null)
                {
                    output.WriteAttributeString("symbol", currency);
                }
                if (!thousands)
                {
                    output.WriteAttributeString("thousands", "false");
                }
            }
            else
            {
                output.WriteAttributeString("m", fieldObject.Format);
            }
        }

        writeStringLowercaseAttribute("summary", fieldObject, FieldObject.SummaryTypeProperty);

        writeTwipsAttribute("offsetX", fieldObject, FloatingElement.LeftProperty);
        writeTwipsAttribute("offsetY", fieldObject, FloatingElement.TopProperty);
        writeTwipsAttribute("scaleX", fieldObject, FloatingElement.WidthProperty);
        writeTwipsAttribute("scaleY", fieldObject, FloatingElement.HeightProperty);

        writeTrigger(fieldObject.Trigger);

        var script = fieldObject.Script;
        if (script != null)
        {
            output.WriteElementString("script", script);
        }

        output.WriteEndElement();
    }

    /// <summary>
    /// Unlike writeTable, all columns are written with no fixed or dynamic cap, and the style is
    /// read from the subtable object rather than from its table. Dependent merged cells are
    /// skipped.
    /// </summary>
    private void writeSubtableObject(SubtableObject subtable)
    {
        output.WriteStartElement("subtable");
        output.WriteAttributeString("source", subtable.DataTable);

        Table table = subtable.Subtable;

        writeTableWidths(table);
        writeStyle(subtable, "style");

        for (int j = 0; j < table.RowCount; j++)
        {
            output.WriteStartElement("tr");

            writeNumericAttribute("height", table.Rows[j].Height);

            for (int i = 0; i < table.ColumnCount; i++)
            {
                TableCell cell = table[i, j];
                if (table.GetMergeState(i, j) != MergeState.Dependent)
                {
                    WriteTableCell(cell);
                }
            }

            output.WriteEndElement();
        }

        output.WriteEndElement();
    }

    /// <summary>
    /// Sums the column widths and converts the total once, while each column is converted
    /// separately and joined with semicolons. A table with no columns still gets width for 0 and an
    /// empty widths attribute.
    /// </summary>
    private void writeTableWidths(Table table)
    {
        StringBuilder sb = new StringBuilder();

        int width = 0;
        for (int i = 0; i < table.ColumnCount; i++)
        {
            int ncw = table.Columns[i].Width;
            width += ncw;
            sb.Append(Twips.ToPtString(ncw) + ";");
        }

        writeNumericAttribute("width", width);
        if (sb.Length > 0)
        {
            sb.Length--;
        }

        output.WriteAttributeString("widths", sb.ToString());
    }

    /// <summary>
    /// The map image writes only its locally set size and its DataTable as source.
    /// </summary>
    private void writeMapImageObject(MapImageObject content)
    {
        output.WriteStartElement("mapImage");

        writeImageSize(content);
        writeStringAttribute("source", content, MapImageObject.DataTableProperty);

        output.WriteEndElement();
    }

    /// <summary>
    /// Bold, italic and underline are read only from each inline's local values, so inherited
    /// formatting is not wrapped. The tags open in the order b, i, u and close in reverse, which
    /// keeps the XML nested. An InlineContainer goes through writeCellContent, so an inline can
    /// carry fields, images or charts.
    /// </summary>
    private void writeInlines(IEnumerable<TextInline> inlines)
    {
        foreach (var inline in inlines)
        {
            bool isBold = false;
            bool isItalic = false;
            bool isUnderlined = false;

            object value;

            value = inline.GetLocalValue(StyledElement.IsBoldProperty);
            if ((value is bool) && (bool)value)
            {
                isBold = true;
            }

            value = inline.GetLocalValue(StyledElement.IsItalicProperty);
            if ((value is bool) && (bool)value)
            {
                isItalic = true;
            }

            value = inline.GetLocalValue(StyledElement.IsUnderlinedProperty);
            if ((value is bool) && (bool)value)
            {
                isUnderlined = true;
            }

            if (isBold)
                output.WriteStartElement("b");
            if (isItalic)
                output.WriteStartElement("i");
            if (isUnderlined)
                output.WriteStartElement("u");

            if (inline is TextRun)
            {
                output.WriteString(((TextRun)inline).Text);
            }
            else if (inline is InlineContainer)
            {
                writeCellContent(((InlineContainer)inline).Content);
            }
            else if (inline is Br)
            {
                output.WriteElementString("br", null);
            }
            else if (inline is HyperlinkObject)
            {
                HyperlinkObject hyperlink = (HyperlinkObject)inline;
                output.WriteStartElement("a");

                // Local sources write the URL, and variable sources prefix "reportVariable:".
                // Field sources write the local field reference under an hreff attribute. Any
                // other source writes no link attribute, but the link's inlines are still written.
                switch (hyperlink.UrlSource)
                {
                    case HyperlinkUrlSource.Local:
                        output.WriteAttributeString("href", hyperlink.Url);
                        break;

                    case HyperlinkUrlSource.Variable:
                        output.WriteAttributeString("href", "reportVariable:" + hyperlink.UrlVariable);
                        break;

                    case HyperlinkUrlSource.Field:
                        output.WriteAttributeString("hreff", FieldReference.GetLocal(hyperlink));
                        break;
                }

                writeInlines(hyperlink.Inlines);
                output.WriteEndElement();
            }

            if (isUnderlined)
                output.WriteEndElement();
            if (isItalic)
                output.WriteEndElement();
            if (isBold)
                output.WriteEndElement();
        }
    }

    /// <summary>
    /// Maps each special object type to a fixed element. Dates prefix their format with "d-", and
    /// report variables become text elements carrying the name. Unrecognized subtypes write
    /// nothing.
    /// </summary>
    private void writeSpecialObject(SpecialObject specialObject)
    {
        if (specialObject is SpecialFieldObject)
        {
            output.WriteStartElement("d");
            output.WriteAttributeString("f", FieldReference.GetLocal(specialObject));
            output.WriteEndElement();
        }
        else if (specialObject is ReportTitle)
        {
            output.WriteElementString("reportName", null);
        }
        else if (specialObject is ReportSubtitle)
        {
            output.WriteElementString("reportTitle", null);
        }
        else if (specialObject is ReportSubtitle2)
        {
            output.WriteElementString("reportTitle2", null);
        }
        else if (specialObject is PageNumber)
        {
            output.WriteElementString("currPage", null);
        }
        else if (specialObject is CurrentDateObject)
        {
            output.WriteStartElement("currDate");
            output.WriteAttributeString("m", "d-" + ((CurrentDateObject)specialObject).Format);
            output.WriteEndElement();
        }
        else if (specialObject is GroupCount)
        {
            output.WriteElementString("groupCount", null);
        }
        else if (specialObject is ReportVariableReference)
        {
            output.WriteStartElement("text");
            output.WriteAttributeString("name", ((ReportVariableReference)specialObject).VariableName);
            output.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns false for an empty name or for any character in Path.GetInvalidFileNameChars.
    /// </summary>
    private static bool checkFileName(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            return false;

        var invalidChars = Path.GetInvalidFileNameChars();
        foreach (var ch in invalidChars)
        {
            if (fileName.IndexOf(ch) >= 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Space after is the section height minus the lines, the table rows and the table's top
    /// offset. Height 2000 with both lines at 20, rows of 600 and 400 and top 100 gives 2000 - 20 -
    /// 1000 - 100 - 20 = 860. The result is not clamped, so it can be negative.
    /// </summary>
    private void writeTableSpaceAfter(Section section)
    {
        int sz = section.Height;
        if (section.BottomLine)
        {
            sz -= section.BottomLineThickness;
        }
        if (section.Table != null)
        {
            for (int i = 0; i < section.Table.RowCount; ++i)
            {
                sz -= section.Table.Rows[i].Height;
            }

            sz -= section.Table.Top;
        }
        if (section.TopLine)
        {
            sz -= section.TopLineThickness;
        }

        writeNumericAttribute("spaceAfter", sz);
    }

    /// <summary>
    /// Triggers with no switch cases are skipped. Otherwise the trigger writes its own XML into the
    /// open element, then each case is written, then the default case.
    /// </summary>
    private void writeTrigger(Trigger trigger)
    {
        if (trigger == null || trigger.Switch.Count == 0)
            return;

        output.WriteStartElement("trigger");
        output.WriteAttributeString("type", trigger.Type.ToString());

        trigger.WriteXml(output);

        foreach (var tcase in trigger.Switch)
            writeTriggerCase(tcase, "case");
        writeTriggerCase(trigger.Switch.Default, "default");

        output.WriteEndElement();
    }

    /// <summary>
    /// A case with no setters writes nothing, which includes the default case. key is written only
    /// when it is non-empty.
    /// </summary>
    private void writeTriggerCase(TriggerCase triggerCase, string elementName)
    {
        if (triggerCase.Setters.Count == 0)
            return;

        output.WriteStartElement(elementName);

        if (!string.IsNullOrEmpty(triggerCase.Key))
        {
            output.WriteAttributeString("key", triggerCase.Key);
        }

        foreach (var setter in triggerCase.Setters)
        {
            output.WriteStartElement("setter");
            output.WriteAttributeString("property", setter.Property.Name);
            writeSetterValue(setter);
            output.WriteEndElement();
        }

        output.WriteEndElement();
    }

    /// <summary>
    /// Colors go through Style.ColorToString. File values are copied through saveFileSource, and
    /// the setter is updated to the copy; a null file writes an empty value. Everything else uses
    /// the invariant culture, so 1.5 is written as "1.5".
    /// </summary>
    private void writeSetterValue(Setter setter)
    {
        object value = setter.Value;
        Type type = setter.Property.Type;

        string strValue;
        if (type == typeof(Color))
        {
            strValue = Style.ColorToString((Color)value);
        }
        else if (type == typeof(FileSource))
        {
            var f = saveFileSource((FileSource)value);
            strValue = (f != null) ? f.FileName : "";
            setter.Value = f;
        }
        else
        {
            strValue = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        output.WriteAttributeString("value", strValue);
    }

    /// <summary>
    /// Reads the tableCell field, so it must run inside WriteTableCell, directly or through an
    /// InlineContainer. The size is written only when that cell belongs to a table. All attributes
    /// come before the first child element because XmlWriter accepts attributes only before
    /// content. The background image bytes are written as base64.
    /// </summary>
    private void writeChartObject(ChartObject chartObject)
    {
        output.WriteStartElement("chart");

        if (tableCell.Table != null)
        {
            Size size = tableCell.Size;
            writeNumericAttribute("width", size.Width);
            writeNumericAttribute("height", size.Height);
        }

        writeStringAttribute("backColor", ChartObject.ColorToString(chartObject.BackColor));
        writeBoolAttribute("barBorders", chartObject.BarBorders);
        writeStringAttribute("CustomPercentFormat", chartObject.CustomPercentFormat);
        writeStringAttribute("CustomValueFormat", chartObject.CustomValueFormat);

        output.WriteAttributeString("dataLabels", chartObject.DataLabels.ToString());
        writeStyle(chartObject.DataLabelsStyle, "dataLabelsStyle");

        writeStringAttribute("name", chartObject.Name);
        writeDoubleAttribute("origin", chartObject.Origin, 0d);

        if (chartObject.ReverseOrder)
        {
            output.WriteAttributeString("ReverseOrder", "true");
        }
        if (chartObject.Transpose)
        {
            output.WriteAttributeString("seriesIn", "fields");
        }

        output.WriteAttributeString("type", chartObject.Type.ToString());

        if (chartObject.View3D)
        {
            output.WriteAttributeString("view3D", "true");
        }

        if (chartObject.BackImage != null)
        {
            output.WriteStartElement("BackImage");
            output.WriteBase64(chartObject.BackImage, 0, chartObject.BackImage.Length);
            output.WriteEndElement();
        }

        writeChartTitle(chartObject.ChartTitle, "chartTitle");
        writeChartLegend(chartObject.Legend);

        output.WriteStartElement("series");
        foreach (ChartSeries series in chartObject.Series)
        {
            output.WriteStartElement("series");
            writeChartPointAttributes(series);
            writeChartPoints(series.Points, "point");
            output.WriteEndElement();
        }
        output.WriteEndElement();

        writeChartAxis(chartObject.XAxis, "xAxis");
        writeChartAxis(chartObject.YAxis, "yAxis");

        output.WriteEndElement();
    }

    /// <summary>
    /// A null axis writes nothing. ticks is written only when false; gridlines and
    /// gridlinesCentered only when true.
    /// </summary>
    private void writeChartAxis(ChartAxis axis, string elementName)
    {
        if (axis == null)
            return;

        output.WriteStartElement(elementName);

        writeStyle(axis, "style");
        writeStringAttribute("labelsAngle", axis, ChartAxis.LabelsAngleProperty);

        output.WriteAttributeString("placement", axis.Placement.ToString());

        writeBoolAttribute("ticks", axis.Ticks, true);
        writeBoolAttribute("gridlines", axis.Gridlines, false);
        writeBoolAttribute("gridlinesCentered", axis.GridlinesCentered, false);

        writeChartTitle(axis.Title, "title");

        output.WriteEndElement();
    }

    /// <summary>
    /// Each point gets its own color and text attributes plus one d child naming its field, built
    /// from the point's DataTable and FieldName properties.
    /// </summary>
    private void writeChartPoints(IEnumerable<ChartPoint> points, string elementName)
    {
        foreach (var point in points)
        {
            output.WriteStartElement(elementName);

            writeChartPointAttributes(point);

            output.WriteStartElement("d");
            output.WriteAttributeString("f", FieldReference.GetLocal(point, ChartPoint.DataTableProperty,
                                                                     ChartPoint.FieldNameProperty));
            output.WriteEndElement();

            output.WriteEndElement(); // point
        }
    }

    /// <summary>
    /// Colors appear only when they have a value. thickness is omitted at its default of 1.
    /// </summary>
    private void writeChartPointAttributes(ChartPointBase point)
    {
        if (point.Color.HasValue)
        {
            output.WriteAttributeString("color", ChartObject.ColorToString(point.Color));
        }
        if (point.Color2.HasValue)
        {
            output.WriteAttributeString("color2", ChartObject.ColorToString(point.Color2));
        }

        writeStringAttribute("Text", point.Text);
        writeStringAttribute("CaptionField", FieldReference.GetLocal(point));
        writeDoubleAttribute("thickness", point.Thickness, 1d);
    }

    /// <summary>
    /// A null title writes nothing. Centered alignment is the default and writes no align
    /// attribute.
    /// </summary>
    private void writeChartTitle(Title chartTitle, string elementName)
    {
        if (chartTitle == null)
            return;

        output.WriteStartElement(elementName);

        writeStyle(chartTitle, "style");
        writeStringAttribute("text", chartTitle.Text);
        if (chartTitle.Align != HorizontalAlignment.Center)
        {
            output.WriteAttributeString("align", chartTitle.Align.ToString());
        }

        output.WriteEndElement();
    }

    /// <summary>
    /// hasBorder and placementOffset use a null default, so they are always written.
    /// </summary>
    private void writeChartLegend(ChartLegend legend)
    {
        if (legend == null)
            return;

        output.WriteStartElement("legend");

        writeStyle(legend, "style");
        writeBoolAttribute("hasBorder", legend.HasBorder);

        output.WriteAttributeString("labelParts", legend.LabelParts.ToString());
        output.WriteAttributeString("placement", legend.LegendPlacement.ToString());

        writeIntAttribute("placementOffset", legend.PlacementOffset);

        output.WriteEndElement();
    }

    /// <summary>
    /// Skips only null; an empty string is still written as an empty attribute.
    /// </summary>
    private void writeStringAttribute(string name, string value)
    {
        if (value != null)
        {
            output.WriteAttributeString(name, value);
        }
    }

    /// <summary>
    /// Uses exact equality with the default, so origin 0 and thickness 1 are omitted.
    /// </summary>
    private void writeDoubleAttribute(string name, double value, double defaultValue)
    {
        if (value != defaultValue)
        {
            output.WriteAttributeString(name, value.ToString(NumberFormatInfo.InvariantInfo));
        }
    }

    /// <summary>
    /// With the default left null, the lifted comparison is always unequal, so the attribute is
    /// always written.
    /// </summary>
    private void writeBoolAttribute(string name, bool value, bool? defaultValue = default(bool?))
    {
        if (value != defaultValue)
        {
            output.WriteAttributeString(name, value ? "true" : "false");
        }
    }

    /// <summary>
    /// Like writeBoolAttribute, a null default means the value is always written.
    /// </summary>
    private void writeIntAttribute(string name, int value, int? defaultValue = default(int?))
    {
        if (value != defaultValue)
        {
            output.WriteAttributeString(name, value.ToString());
        }
    }
    
    /// <summary>
    /// Groups consecutive sections in writeSections. Equality uses the default value-type Equals,
    /// which compares Type, DataSource and Level field by field, with the string compared by value.
    /// </summary>
    struct SectionKey
    {
        public SectionKey(Section section)
            : this()
        {
            Type = section.Type;
            DataSource = section.Query;
            Level = section.Level;
        }

        public SectionType Type { get; private set; }
        public string DataSource { get; private set; }
        public int Level { get; private set; }
    }
}

}
