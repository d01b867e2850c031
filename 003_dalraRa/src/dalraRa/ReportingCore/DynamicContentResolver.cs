/*
 * Makes a rendered copy of one template section for an output chunk and hands it to a
 * SectionPager, which splits it over pages. Resolve clones the section and copies the report
 * template's inheriting values onto the clone. It then applies triggers and variable bindings and
 * walks the section's objects and table, turning fields and special objects into text runs and
 * resolving subtables, map images, movie and chart data in place. A Scope travels down the walk,
 * carrying the records that apply to the current part and a HasValue flag that resolved values
 * set. Cells, rows and the section read that flag to decide suppression.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Turns a template section and the data rows of an output chunk into a rendered copy and
    /// splits it over pages. In the copy, fields become text or numbers (NumericRun, with their
    /// format), special objects their text (titles, page number, date, variables), triggers and
    /// variable bindings are applied, multi-ring tables get one record per ring, subtables one
    /// copy of their field rows per record, suppressed rows and cells without a value are left
    /// out and auto-sized rows grow to their text. Both passes of the renderer render alike, so
    /// that measuring and writing break pages at the same places.
    /// </summary>
    class DynamicContentResolver
    {
        /// <summary>
        /// The data a rendered movie object shows (GetSwfObjectData).
        /// </summary>
        private static readonly ReportProperty SwfDataProperty =
            ReportProperty.Register("SwfData", typeof(SwfObjectData), typeof(DynamicContentResolver), null);

        /// <summary>
        /// The lazy match keeps "[A] + [B]" as two fields, "A" and "B", instead of one match
        /// running from "A" to "B".
        /// </summary>
        private static readonly Regex scriptFieldRegex = new Regex(@"\[(.+?)\]");

        private readonly ReportDataSource data;
        private readonly Renderer renderer;
        private readonly CultureInfo culture;
        /// <summary>
        /// Created by the first MeasureText call and reused for every later measurement by this
        /// resolver; the 1x1 bitmap only supplies a device with a resolution.
        /// </summary>
        private Graphics measureGraphics;

        public DynamicContentResolver(ReportDataSource data, Renderer renderer)
        {
            this.data = data;
            this.renderer = renderer;
            // Every number, date, page number and count this resolver writes uses this culture,
            // which falls back to the current culture when the data source gives none.
            this.culture = data.Culture ?? CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// Measure does exactly what Render does, so both passes get the same content and break
        /// pages at the same places.
        /// </summary>
        public PageEnumerator Measure(OutputChunk chunk)
        {
            return Render(chunk);
        }

        public PageEnumerator Render(OutputChunk chunk)
        {
            // Resolve runs anew on every call, so each pass gets its own fresh copy of the
            // section; the SectionLines compatibility flag only reaches the pager.
            bool countLines = (renderer.ReportTemplate.Compatibility & CompatibilityFlags.SectionLines) != 0;
            return new SectionPager(Resolve(chunk), countLines);
        }

        public static SwfObjectData GetSwfObjectData(SwfObject swf)
        {
            // ResolveContent stores this data on rendered movie copies. A template object that was
            // never resolved has none, so a placeholder with every variable null, the template's
            // fields and no records is built and returned without being stored.
            var swfData = (SwfObjectData)swf.GetValue(SwfDataProperty);
            if (swfData == null)
            {
                var variables = new Dictionary<string, string>();
                foreach (var name in swf.Variables)
                {
                    variables[name] = null;
                }
                swfData = new SwfObjectData(variables, swf.Fields.ToArray(), new DataRecord[0]);
            }
            return swfData;
        }

        /// <summary>
        /// The number in its format (a .NET custom format such as "\$#,#0.00"); a format the
        /// number type does not take leaves the number in its general form.
        /// </summary>
        public static string FormatNumber(NumericRun run, CultureInfo culture)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            // A value that is not IFormattable, such as a string, is converted as it is and its
            // format is ignored.
            var value = run.Value as IFormattable;
            if (value == null)
            {
                return Convert.ToString(run.Value, culture);
            }
            try
            {
                // An empty format becomes null, which gives the general form. For example, 1234.5
                // with "#,#0.00" gives "1,234.50" in the invariant culture.
                return value.ToString(string.IsNullOrEmpty(run.Format) ? null : run.Format, culture);
            }
            catch (FormatException)
            {
                // A format the type rejects throws FormatException. For example, a double 2.5 with
                // "X" is written in its general form, "2.5" in the invariant culture.
                return value.ToString(null, culture);
            }
        }

        /// <summary>
        /// The records a part of a section is rendered with, and whether any field among them had
        /// a value.
        /// </summary>
        private class Scope
        {
            /// <summary>
            /// A Scope from With starts with HasValue false, so a cell or row learns only about its
            /// own fields; callers then fold the child's flag into their own scope.
            /// </summary>
            public Scope(DataRecord[] records, OutputChunk chunk)
            {
                Records = records;
                Chunk = chunk;
            }

            public DataRecord[] Records { get; private set; }
            public OutputChunk Chunk { get; private set; }
            public bool HasValue { get; set; }

            public DataRecord First
            {
                // With no records, a new EmptyRecord stands in, so triggers and bindings always
                // get a record to read.
                get { return Records.Length != 0 ? Records[0] : new EmptyRecord(); }
            }

            public Scope With(DataRecord[] records)
            {
                // Keeps the chunk so that nested subtables can still reach the chunk's DataTree,
                // while the value flag starts over.
                return new Scope(records, Chunk);
            }
        }

        private Section Resolve(OutputChunk chunk)
        {
            var template = chunk.Section;
            // EmptyRecord entries are dropped, so ring columns, GroupCount and subtable record
            // rows count only real records; null chunk data gives an empty array.
            var records = (chunk.Data ?? new DataRecord[0]).Where(r => !(r is EmptyRecord)).ToArray();
            var scope = new Scope(records, chunk);
            // Everything below changes the clone, which leaves the template unchanged for the next
            // chunk.
            var section = (Section)template.Clone();
            InheritTemplateValues(template, section);
            // The section's own trigger and bindings read the first record of the chunk.
            Prepare(section, scope.First);

            foreach (var obj in section.Objects)
            {
                // Objects placed directly on the section see all the chunk's records, and any
                // value they show sets the section's flag.
                ResolveContent(obj, scope, null);
            }
            var table = section.Table;
            if (table != null)
            {
                // The old height lets the section change by as much as the table did. For example,
                // a table growing from 1000 to 1400 twips makes the section 400 taller.
                int height = table.Height;
                table = ResolveTable(table, scope, chunk.AlternationIndex);
                table = FlattenSubtable(table);
                section.Table = table;
                section.Height += table.Height - height;
            }

            // A suppressed section in which no field, image, chart or movie had a value becomes an
            // empty section of height 0 that keeps its type and level.
            if (template.Suppress && !scope.HasValue)
            {
                return new Section { Height = 0, Type = template.Type, Level = template.Level };
            }
            return section;
        }

        /// <summary>
        /// The copy has no parent, so the inheriting values the template sets (its default
        /// style, alignment, line spacing) are set on the copy itself.
        /// </summary>
        private static void InheritTemplateValues(Section template, Section section)
        {
            var reportTemplate = template.ReportTemplate;
            if (reportTemplate == null)
            {
                return;
            }
            // ToArray takes a snapshot before the copy is changed. Only values the copy has not
            // set locally are copied, so the section's own values win.
            foreach (var property in reportTemplate.LocalProperties.ToArray())
            {
                if (property.Inherits && !section.HasLocalValue(property))
                {
                    section.SetValue(property, reportTemplate.GetLocalValue(property));
                }
            }
        }

        /// <summary>
        /// Applies the element's trigger for the record and its variable bindings.
        /// </summary>
        private void Prepare(ReportElement element, DataRecord record)
        {
            // The trigger runs before the bindings, so a binding to the same property replaces the
            // value the trigger set.
            if (element.Trigger != null)
            {
                element.Trigger.Apply(element, record);
            }
            foreach (var binding in element.Bindings)
            {
                string text;
                // A binding whose property or variable is missing, or whose variable the data
                // source lacks, is skipped, and the element keeps its value.
                if (binding.Property == null || binding.Variable == null || !data.Variables.TryGetValue(binding.Variable, out text))
                {
                    continue;
                }
                element.SetValue(binding.Property, ConvertVariable(text, binding.Property.Type));
            }
        }

        private object ConvertVariable(string text, Type type)
        {
            // Strings and objects take the text unchanged. Other types follow the branches below:
            // a color that does not parse gives null, and a file path is taken relative to the
            // data directory.
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type == typeof(Color))
            {
                Color color;
                return Style.ColorFromString(text, out color) ? (object)color : null;
            }
            if (type == typeof(FileSource))
            {
                return string.IsNullOrEmpty(text) || data.Directory == null ? null : FileSource.Create(data.Directory, text);
            }
            if (type == typeof(bool))
            {
                // Only "1" or "true" in any case gives true, so "yes" gives false.
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            }
            if (type.IsEnum)
            {
                // Enum names match in any case; an unknown name makes Enum.Parse throw.
                return Enum.Parse(type, text, true);
            }
            // The invariant culture makes "1.5" read as 1.5 whatever the report's culture; text
            // that cannot convert throws.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        #region tables

        private Table ResolveTable(Table table, Scope scope, int alternationIndex)
        {
            // The alternating style applies only to chunks with alternation index 1, and its
            // setters are written onto the table over its own values.
            if (alternationIndex == 1 && !string.IsNullOrEmpty(table.AlternatingStyle))
            {
                foreach (var setter in new Style(table.AlternatingStyle).Setters)
                {
                    table.SetValue(setter.Property, setter.Value);
                }
            }

            var keep = new List<int>();
            for (int r = 0; r < table.RowCount; r++)
            {
                // ResolveRow runs first for every row, so each row is resolved. A row is dropped
                // only when it is marked suppressed and none of its fields had a value.
                if (ResolveRow(table, r, scope) || !table.Rows[r].IsSuppressed)
                {
                    keep.Add(r);
                }
            }
            if (keep.Count != table.RowCount)
            {
                // The table is rebuilt with only the kept rows, so later code sees a table without
                // gaps.
                table = TableBuilder.Build(table, keep);
            }
            if (table.AutoSizeRows)
            {
                // Sizing runs after rows are dropped and after values are in place, so it measures
                // the text that will be shown.
                SizeRows(table);
            }
            return table;
        }

        /// <summary>
        /// Resolves the cells of a row; true when a field in it had a value. In a multi-ring
        /// table the columns of ring i show record i (nothing when there are fewer records), the
        /// fixed columns all records of the scope.
        /// </summary>
        private bool ResolveRow(Table table, int row, Scope scope)
        {
            bool hasValue = false;
            // The row's trigger and bindings read the first record of the scope.
            Prepare(table.Rows[row], scope.First);
            for (int c = 0; c < table.ColumnCount; c++)
            {
                // Cells covered by a merge are skipped; the merge's main cell shows their content.
                if (table.GetMergeState(c, row) == MergeState.Dependent)
                {
                    continue;
                }
                // Each cell gets its own scope, so AutoSuppress below sees only that cell's
                // values.
                var cellScope = scope.With(scope.Records);
                if (table.Type == TableType.MultiRing && c >= table.FixedColumnCount && table.DynamicColumnCount > 0)
                {
                    // With 1 fixed column and 2 dynamic columns per ring, columns 1 and 2 are ring
                    // 0, columns 3 and 4 ring 1 and column 5 ring 2. Column 5 shows record 2, or
                    // nothing when there are only two records.
                    int ring = (c - table.FixedColumnCount) / table.DynamicColumnCount;
                    cellScope = scope.With(ring < scope.Records.Length ? new[] { scope.Records[ring] } : new DataRecord[0]);
                }
                var cell = table[c, row];
                Prepare(cell, cellScope.First);
                cell.Content = ResolveContent(cell.Content, cellScope, cell);
                if (cell.AutoSuppress && !cellScope.HasValue)
                {
                    cell.Content = null;
                }
                hasValue |= cellScope.HasValue;
            }
            // The row's result also goes to the caller's scope, so a suppressed section or
            // subtable learns about it.
            scope.HasValue |= hasValue;
            return hasValue;
        }

        /// <summary>
        /// A table that is one cell holding a subtable (the form report.xml gives a section's
        /// subtable) is replaced by the subtable, so that its rows can go over pages.
        /// </summary>
        private static Table FlattenSubtable(Table table)
        {
            // Only a table of exactly one cell can be the wrapper of a subtable.
            if (table.ColumnCount != 1 || table.RowCount != 1)
            {
                return table;
            }
            var subtableObject = table[0, 0].Content as SubtableObject;
            if (subtableObject == null || subtableObject.Subtable == null)
            {
                return table;
            }
            var subtable = subtableObject.Subtable;
            // The subtable is taken out of its object, because it now stands in the section
            // itself.
            subtableObject.ClearValue(SubtableObject.SubtableProperty);
            // Subtable positions were relative to the wrapper table. For example, a wrapper at
            // Left 200 and a subtable at Left 50 put the subtable at 250.
            subtable.Left += table.Left;
            subtable.Top += table.Top;
            // Style values the wrapper has (non-null) and the subtable does not set itself are
            // copied, so the subtable keeps the look the wrapper gave it.
            foreach (var property in Style.Properties)
            {
                object value = table.GetValue(property);
                if (value != null && !subtable.HasLocalValue(property))
                {
                    subtable.SetValue(property, value);
                }
            }
            return subtable;
        }

        /// <summary>
        /// Each run of rows that show a record's values (IsRecordRow) is repeated for every record
        /// of the subtable's source, every second copy in the alternating style; the other rows
        /// (headings, sums) are kept once in place and show all records.
        /// </summary>
        private Content ResolveSubtable(SubtableObject subtableObject, Scope scope)
        {
            var template = subtableObject.Subtable;
            if (template == null)
            {
                return subtableObject;
            }
            var records = GetSubtableRecords(subtableObject.DataTable, scope);
            // Parallel lists give, for each row of the table to build, the template row it copies
            // and the record it shows; -1 means the row shows all records.
            var rows = new List<int>();
            var rowRecords = new List<int>();
            int r = 0;
            while (r < template.RowCount)
            {
                // Header row 0, record rows 1 and 2, total row 3 and three records give rows
                // 0,1,2,1,2,1,2,3 and records -1,0,0,1,1,2,2,-1.
                if (!IsRecordRow(template, r))
                {
                    rows.Add(r);
                    rowRecords.Add(-1);
                    r++;
                    continue;
                }
                int end = r;
                while (end < template.RowCount && IsRecordRow(template, end))
                {
                    end++;
                }
                // With no records, every run of record rows vanishes and only headings and sums
                // stay.
                for (int i = 0; i < records.Length; i++)
                {
                    for (int k = r; k < end; k++)
                    {
                        rows.Add(k);
                        rowRecords.Add(i);
                    }
                }
                r = end;
            }

            // Build copies template rows in the listed order, so one template row can appear many
            // times.
            var table = TableBuilder.Build(template, rows);
            var keep = new List<int>();
            for (int i = 0; i < table.RowCount; i++)
            {
                var rowScope = scope.With(rowRecords[i] < 0 ? records : new[] { records[rowRecords[i]] });
                // Odd record indexes (the second, fourth and so on) take the alternating style. In
                // C#, -1 % 2 is -1, so heading rows never do.
                if (rowRecords[i] % 2 == 1 && !string.IsNullOrEmpty(template.AlternatingStyle))
                {
                    var style = new Style(template.AlternatingStyle);
                    for (int c = 0; c < table.ColumnCount; c++)
                    {
                        foreach (var setter in style.Setters)
                        {
                            table[c, i].SetValue(setter.Property, setter.Value);
                        }
                    }
                }
                // As in ResolveTable, a suppressed row is dropped only when none of its fields had
                // a value.
                if (ResolveRow(table, i, rowScope) || !table.Rows[i].IsSuppressed)
                {
                    keep.Add(i);
                }
                // ResolveRow put the row's result in rowScope only, so it is passed up here to the
                // subtable's scope.
                scope.HasValue |= rowScope.HasValue;
            }
            if (keep.Count != table.RowCount)
            {
                table = TableBuilder.Build(table, keep);
            }
            if (table.AutoSizeRows)
            {
                SizeRows(table);
            }
            // The object is returned with its new subtable, so the cell keeps a SubtableObject
            // that FlattenSubtable may later lift out.
            subtableObject.Subtable = table;
            return subtableObject;
        }

        /// <summary>
        /// The records of a subtable: without a source those of the section; else those of the
        /// template query of that name (or on that table) within the current group; else all rows
        /// of the data table of that name.
        /// </summary>
        private DataRecord[] GetSubtableRecords(string source, Scope scope)
        {
            if (string.IsNullOrEmpty(source))
            {
                return scope.Records;
            }
            var queries = renderer.ReportTemplate.Queries;
            // A query whose name matches wins over one whose table matches.
            var query = queries.FirstOrDefault(q => q.Name == source) ?? queries.FirstOrDefault(q => q.Table == source);
            // With a data tree, the query's rows within the chunk's group are used. Without one,
            // the lookup goes on to the data tables below.
            if (query != null && scope.Chunk.DataTree != null)
            {
                return scope.Chunk.DataTree.GetAllRows(query.Name).ToArray();
            }
            if (data.Tables.ContainsKey(source))
            {
                // A query named after the table that reads all its rows.
                return data.QueryData(new ReportDataQuery { Name = source, Table = source }).ToArray();
            }
            // An unknown source gives no records, so the subtable's record rows vanish.
            return new DataRecord[0];
        }

        /// <summary>
        /// A row repeats per record when it shows a record's own value: a field that takes the
        /// first record (not a sum or the last), or a link to a field's address.
        /// </summary>
        private static bool IsRecordRow(Table table, int row)
        {
            for (int c = 0; c < table.ColumnCount; c++)
            {
                var content = table[c, row].Content;
                if (content == null)
                {
                    continue;
                }
                // The cell's content and every element nested in it are checked, and one
                // qualifying element is enough.
                foreach (var element in new[] { content }.Concat(TreeHelper.GetChildrenRecursively<ReportElement>(content)))
                {
                    var field = element as FieldObject;
                    var hyperlink = element as HyperlinkObject;
                    if ((field != null && field.SummaryType == SummaryType.First) || (hyperlink != null && hyperlink.UrlSource == HyperlinkUrlSource.Field))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Grows each row to the height its cells' text needs at the cell's width and font,
        /// measured with System.Drawing.
        /// </summary>
        private void SizeRows(Table table)
        {
            for (int r = 0; r < table.RowCount; r++)
            {
                // Rows start from their template height and only grow.
                int height = table.Rows[r].Height;
                for (int c = 0; c < table.ColumnCount; c++)
                {
                    var cell = table[c, r];
                    // Text in merged cells that span rows and non-text contents such as pictures
                    // or subtables do not change the height.
                    if (table.GetMergeState(c, r) == MergeState.Dependent || cell.RowSpan != 1)
                    {
                        continue;
                    }
                    var text = cell.Content as TextObject;
                    if (text == null)
                    {
                        continue;
                    }
                    height = Math.Max(height, MeasureText(GetPlainText(text), cell));
                }
                table.Rows[r].Height = height;
            }
        }

        private int MeasureText(string text, TableCell cell)
        {
            // Empty text needs no height, and no graphics object is created for it.
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            if (measureGraphics == null)
            {
                measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
            }
            var style = FontStyle.Regular;
            if ((bool?)cell.GetValue(StyledElement.IsBoldProperty) == true)
            {
                style |= FontStyle.Bold;
            }
            if ((bool?)cell.GetValue(StyledElement.IsItalicProperty) == true)
            {
                style |= FontStyle.Italic;
            }
            // measured in pixels of the graphics' resolution
            float width = Math.Max(1, cell.Size.Width - cell.Indent) * measureGraphics.DpiX / Twips.PerInch;
            // A missing line spacing converts to 0, and Math.Max below raises any value under 1 to
            // 1, so spacing never shrinks the height.
            float lineSpacing = Convert.ToSingle(cell.GetValue(ReportTemplate.LineSpacingProperty), CultureInfo.InvariantCulture);
            using (var font = new Font(cell.FontFamily, cell.FontSize, style, GraphicsUnit.Point))
            {
                // The width is bounded and the height is not, so the text wraps at the cell width.
                // GenericTypographic leaves out the padding MeasureString adds by default.
                SizeF size = measureGraphics.MeasureString(text, font, new SizeF(width, float.MaxValue), StringFormat.GenericTypographic);
                // The pixel height times the line spacing is turned back into twips and rounded
                // up, so 40.2 becomes 41.
                return (int)Math.Ceiling(size.Height * Math.Max(1f, lineSpacing) * Twips.PerInch / measureGraphics.DpiY);
            }
        }

        private string GetPlainText(TextObject text)
        {
            var sb = new StringBuilder();
            // Numbers are formatted as they will be written, so the measured text matches what is
            // shown.
            foreach (var inline in new InlineFlatIterator(text.Inlines))
            {
                if (inline is NumericRun)
                {
                    sb.Append(FormatNumber((NumericRun)inline, culture));
                }
                else
                {
                    sb.Append(inline.GetPlainText());
                }
            }
            return sb.ToString();
        }

        #endregion

        #region contents

        /// <summary>
        /// The rendered form of a content: fields and special objects become text objects, the
        /// others are resolved in place.
        /// </summary>
        private Content ResolveContent(Content content, Scope scope, TableCell cell)
        {
            if (content == null)
            {
                return null;
            }
            // A new TextObject replaces the field or special object, so a caller that wants the
            // value must store the returned content.
            if (content is FieldObject || content is SpecialObject)
            {
                var text = new TextObject();
                foreach (var run in ResolveValue(content, scope, cell))
                {
                    text.Inlines.Add(run);
                }
                return text;
            }
            // Fields and special objects skip this because ResolveValue prepares them itself.
            Prepare(content, scope.First);
            if (content is TextObject)
            {
                var text = (TextObject)content;
                // ResolveInlines builds a new list from a snapshot, so the text's inline
                // collection is only changed after the walk.
                var inlines = ResolveInlines(text.Inlines, scope, cell);
                text.Inlines.Clear();
                foreach (var inline in inlines)
                {
                    text.Inlines.Add(inline);
                }
            }
            else if (content is SubtableObject)
            {
                return ResolveSubtable((SubtableObject)content, scope);
            }
            else if (content is MapImageObject)
            {
                ResolveMapImage((MapImageObject)content, scope);
            }
            else if (content is SwfObject)
            {
                var swf = (SwfObject)content;
                var variables = new Dictionary<string, string>();
                foreach (var name in swf.Variables)
                {
                    string value;
                    // A variable the data source lacks gets null but keeps its key, so the movie
                    // sees every variable it names.
                    data.Variables.TryGetValue(name, out value);
                    variables[name] = value;
                }
                // The data is stored on the copy for GetSwfObjectData, and the object counts as a
                // value when there are records.
                swf.SetValue(SwfDataProperty, new SwfObjectData(variables, swf.Fields.ToArray(), scope.Records));
                scope.HasValue |= scope.Records.Length != 0;
            }
            else if (content is ChartObject)
            {
                // The chart gets the scope's records as its data, which makes it a value when
                // there are any.
                content.SetValue(ChartRenderer.DataProperty, scope.Records);
                scope.HasValue |= scope.Records.Length != 0;
            }
            return content;
        }

        private List<TextInline> ResolveInlines(IEnumerable<TextInline> inlines, Scope scope, TableCell cell)
        {
            var result = new List<TextInline>();
            // The inlines are read from a snapshot, because containers and hyperlinks among them
            // are changed during the walk.
            foreach (var inline in inlines.ToArray())
            {
                Prepare(inline, scope.First);
                var container = inline as InlineContainer;
                // A container holding a field or special object is not kept; its runs go into the
                // result instead.
                if (container != null && (container.Content is FieldObject || container.Content is SpecialObject))
                {
                    // the value takes the place of the container, in the container's formatting
                    foreach (var run in ResolveValue(container.Content, scope, cell))
                    {
                        // Container formatting only adds styles. A run made bold by the field's
                        // trigger stays bold in a container that is not bold.
                        if (container.IsBold)
                        {
                            run.IsBold = true;
                        }
                        if (container.IsItalic)
                        {
                            run.IsItalic = true;
                        }
                        if (container.IsUnderlined)
                        {
                            run.IsUnderlined = true;
                        }
                        result.Add(run);
                    }
                    continue;
                }
                if (container != null)
                {
                    // Other container contents are resolved recursively, such as a subtable or
                    // image inside text.
                    container.Content = ResolveContent(container.Content, scope, cell);
                }
                var hyperlink = inline as HyperlinkObject;
                if (hyperlink != null)
                {
                    // The hyperlink resolves its URL and, recursively, its own inlines.
                    ResolveHyperlink(hyperlink, scope, cell);
                }
                result.Add(inline);
            }
            return result;
        }

        private void ResolveHyperlink(HyperlinkObject hyperlink, Scope scope, TableCell cell)
        {
            switch (hyperlink.UrlSource)
            {
                case HyperlinkUrlSource.Field:
                    // A missing column gives null, which Convert.ToString turns into an empty
                    // string.
                    hyperlink.Url = Convert.ToString(GetValue(scope.First, hyperlink.UrlField), CultureInfo.InvariantCulture);
                    break;
                case HyperlinkUrlSource.Variable:
                    string url;
                    // A variable the data source lacks leaves the link without a URL. Other URL
                    // sources keep the template's URL.
                    hyperlink.Url = hyperlink.UrlVariable != null && data.Variables.TryGetValue(hyperlink.UrlVariable, out url) ? url : null;
                    break;
            }
            var inlines = ResolveInlines(hyperlink.Inlines, scope, cell);
            hyperlink.Inlines.Clear();
            foreach (var inline in inlines)
            {
                hyperlink.Inlines.Add(inline);
            }
        }

        /// <summary>
        /// The map picture of the record: the ImagePath of the row joined from the picture table
        /// (DataTable), or its File column (the map series' field) where it has no ImagePath, else
        /// of that table's first row; a src given in the template stays when neither has one.
        /// </summary>
        private void ResolveMapImage(MapImageObject image, Scope scope)
        {
            // Without a picture table, the template's src stays.
            if (string.IsNullOrEmpty(image.DataTable))
            {
                return;
            }
            ReportDataTable table;
            data.Tables.TryGetValue(image.DataTable, out table);
            string column = "ImagePath";
            // When the table has no ImagePath column, its first File column is used; when it has
            // neither, ImagePath is still tried.
            if (table != null && !table.Columns.Contains(column))
            {
                column = table.Columns.Where(c => c.Type == DataType.File).Select(c => c.Name).FirstOrDefault() ?? column;
            }
            var field = new FieldReference(image.DataTable, column);
            object value = GetValue(scope.First, field);
            if (value == null && table != null && table.Rows.Count != 0)
            {
                // The first row of the picture table is a fallback used only when the record gave
                // no value.
                value = table.Rows[0].GetValue(field.Name);
            }
            if (value is FileSource)
            {
                image.Source = (FileSource)value;
            }
            else if (value is string && ((string)value).Length != 0 && data.Directory != null)
            {
                // A text path is taken relative to the data directory; empty text or no directory
                // leaves the current source.
                image.Source = FileSource.Create(data.Directory, (string)value);
            }
            // The image counts as a value whenever it has a source, including a src kept from the
            // template.
            scope.HasValue |= image.Source != null;
        }

        #endregion

        #region values

        /// <summary>
        /// The runs showing a field or a special object.
        /// </summary>
        private IEnumerable<TextInline> ResolveValue(Content content, Scope scope, TableCell cell)
        {
            var field = content as FieldObject;
            if (field == null)
            {
                string text = GetSpecialText((SpecialObject)content, scope);
                // A special object counts as a value only when its text is not empty.
                scope.HasValue |= !string.IsNullOrEmpty(text);
                return new TextInline[] { new TextRun { Text = text ?? "" } };
            }

            // The field's trigger runs first, because it can set the field's Value or its style.
            Prepare(field, scope.First);
            TextInline run;
            if (!field.IsValid)
            {
                // An invalid field shows nothing and does not count as a value.
                run = new TextRun { Text = "" };
            }
            else if (field.Value != null)
            {
                // a trigger replaced the value by a text
                run = new TextRun { Text = field.Value };
                scope.HasValue |= field.Value.Length != 0;
            }
            else
            {
                // A script reads every bracketed field with the field's summary type; otherwise
                // the field itself is summarized.
                object value = field.Script != null ? EvaluateScript(field.Script, field.SummaryType, scope.Records)
                    : Summarize(scope.Records, field.Field, field.SummaryType);
                // A zero or blank result does not count as a value, so AutoSuppress can hide it.
                scope.HasValue |= HasValue(value);
                run = CreateRun(value, field.Format);
            }

            // style values a trigger set on the field go to the run (font style) and the cell
            foreach (var property in Style.Properties)
            {
                object value = field.GetLocalValue(property);
                // Only values set on this field are passed on; properties it does not set are
                // skipped.
                if (value == ReportProperty.UnsetValue)
                {
                    continue;
                }
                if (property == StyledElement.IsBoldProperty || property == StyledElement.IsItalicProperty || property == StyledElement.IsUnderlinedProperty)
                {
                    run.SetValue(property, value);
                }
                else if (cell != null)
                {
                    // Other style values go to the cell. When the field is not in a cell, they
                    // have nowhere to go and are dropped.
                    cell.SetValue(property, value);
                }
            }
            return new[] { run };
        }

        private TextInline CreateRun(object value, string format)
        {
            if (value == null || value is DBNull)
            {
                // A missing value becomes an empty run.
                return new TextRun { Text = "" };
            }
            if (IsNumber(value))
            {
                // Numbers stay numbers. FormatNumber applies the field's format in the resolver's
                // culture when the run is written or measured.
                return new NumericRun { Value = value, Format = format, Culture = culture };
            }
            if (value is DateTime)
            {
                // Without a format, a date uses the culture's short date pattern "d".
                return new TextRun { Text = ((DateTime)value).ToString(string.IsNullOrEmpty(format) ? "d" : format, culture) };
            }
            if (value is FileSource)
            {
                // A file value shows only its file name.
                return new TextRun { Text = ((FileSource)value).FileName };
            }
            return new TextRun { Text = Convert.ToString(value, culture) };
        }

        private string GetSpecialText(SpecialObject special, Scope scope)
        {
            if (special is ReportTitle)
            {
                return data.Title;
            }
            if (special is ReportSubtitle)
            {
                return data.Subtitle;
            }
            if (special is ReportSubtitle2)
            {
                return data.Subtitle2;
            }
            if (special is PageNumber)
            {
                // The page number is the renderer's page at the moment the section is resolved.
                return renderer.PageNumber.ToString(culture);
            }
            if (special is GroupCount)
            {
                // The count of the scope's records. In a multi-ring ring column this is 1 or 0.
                return scope.Records.Length.ToString(culture);
            }
            if (special is CurrentDateObject)
            {
                // Renderer.CurrentDate, when set, replaces the clock.
                var date = Renderer.CurrentDate ?? DateTime.Now;
                string format = ((CurrentDateObject)special).Format;
                return date.ToString(string.IsNullOrEmpty(format) ? "d" : format, culture);
            }
            if (special is ReportVariableReference)
            {
                string value;
                string name = ((ReportVariableReference)special).VariableName;
                // An unnamed variable or one the data source lacks gives an empty string.
                return name != null && data.Variables.TryGetValue(name, out value) ? value : "";
            }
            if (special is SpecialFieldObject)
            {
                // Names match in any case. A null name and names not listed fall through to the
                // empty string at the end.
                switch ((((SpecialFieldObject)special).Field.Name ?? "").ToLowerInvariant())
                {
                    case "reportname":
                        return data.Title;
                    case "reporttitle":
                        return data.Subtitle;
                    case "reporttitle2":
                        return data.Subtitle2;
                    case "templatename":
                        return data.TemplateName;
                    case "reporttype":
                        return data.ReportType;
                }
            }
            return "";
        }

        private static object GetValue(DataRecord record, FieldReference field)
        {
            // A missing record, an empty field or a column the record lacks gives null instead of
            // asking the record.
            if (record == null || field.IsEmpty || !record.HasColumn(field))
            {
                return null;
            }
            return record.GetValue(field);
        }

        /// <summary>
        /// The value of the field over the records: of the first or last record, or the sum of
        /// the numbers (null when there is none).
        /// </summary>
        private static object Summarize(DataRecord[] records, FieldReference field, SummaryType summaryType)
        {
            // With no records, every summary type gives null.
            if (records.Length == 0)
            {
                return null;
            }
            switch (summaryType)
            {
                case SummaryType.Sum:
                    // Only numeric values are added. For example, 3, null, "x" and 4.5 give 7.5 as
                    // a double. When there is no number at all the result is null, so the field
                    // shows nothing.
                    double sum = 0;
                    bool any = false;
                    foreach (var record in records)
                    {
                        object value = GetValue(record, field);
                        if (IsNumber(value))
                        {
                            sum += Convert.ToDouble(value, CultureInfo.InvariantCulture);
                            any = true;
                        }
                    }
                    return any ? (object)sum : null;
                case SummaryType.Last:
                    return GetValue(records[records.Length - 1], field);
                default:
                    // First and any other summary type read the first record.
                    return GetValue(records[0], field);
            }
        }

        /// <summary>
        /// A field script is an expression over bracketed fields, such as "[POP] / [HH] * 100";
        /// each field gives its value over the records as the field's summary type does, and the
        /// expression is evaluated as a System.Data column expression.
        /// </summary>
        private static object EvaluateScript(string script, SummaryType summaryType, DataRecord[] records)
        {
            // With POP 250 and HH 1000, "[POP] / [HH] * 100" becomes "250 / 1000 * 100" before
            // Compute evaluates it.
            string expression = scriptFieldRegex.Replace(script, match =>
            {
                object value = Summarize(records, FieldReference.Parse(match.Groups[1].Value), summaryType);
                if (value == null || value is DBNull)
                {
                    // Missing values count as 0, so the expression can still be evaluated.
                    return "0";
                }
                if (IsNumber(value))
                {
                    // The round-trip format in the invariant culture always writes a point as the
                    // decimal mark, which the expression parser reads.
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
                }
                // Text becomes a quoted literal with inner quotes doubled, so O'Brien becomes
                // 'O''Brien'.
                return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
            });
            try
            {
                using (var table = new DataTable())
                {
                    table.Locale = CultureInfo.InvariantCulture;
                    object result = table.Compute(expression, null);
                    return result is DBNull ? null : result;
                }
            }
            catch (Exception e)
            {
                // Expression errors are wrapped with the script text. Other exceptions are
                // rethrown unchanged.
                if (e is EvaluateException || e is SyntaxErrorException || e is InvalidCastException || e is OverflowException)
                {
                    throw new InvalidOperationException("The field script \"" + script + "\" cannot be evaluated: " + e.Message, e);
                }
                throw;
            }
        }

        internal static bool IsNumber(object value)
        {
            if (value == null)
            {
                return false;
            }
            // Only the numeric type codes count, so Boolean, Char, DateTime and String values are
            // not numbers. An enum reports its underlying type's code, so enum values count.
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether a field value counts as a value for suppression: not empty, not zero.
        /// </summary>
        private static bool HasValue(object value)
        {
            // Null, DBNull, a number equal to 0 or NaN, and a string that is empty or all
            // whitespace count as no value. Any other object, such as a date or a file, counts as
            // a value.
            if (value == null || value is DBNull)
            {
                return false;
            }
            if (IsNumber(value))
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return d != 0 && !double.IsNaN(d);
            }
            var text = value as string;
            return text == null || text.Trim().Length != 0;
        }

        #endregion
    }
}
