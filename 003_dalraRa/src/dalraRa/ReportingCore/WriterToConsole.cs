using System;
using System.IO;
using System.Linq;
using System.Text;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Writes the laid-out report as plain text for a console: each table row on one line, each
    /// column padded to its width (one character per 120 twips, twelve to the inch), a form feed
    /// between pages.
    /// </summary>
    class WriterToConsole : LayoutWriter
    {
        /// <summary>
        /// 1440 twips make an inch, so 120 twips give twelve characters to the inch; a 2880-twip
        /// column gets 24 characters.
        /// </summary>
        private const int TwipsPerChar = 120;

        private StreamWriter output;
        private bool pageStarted;

        /// <summary>
        /// Nothing was opened when no subreport ever started, so there is nothing to close.
        /// </summary>
        public override void Close()
        {
            if (output != null)
            {
                output.Close();
            }
        }

        public override void StartNewPage()
        {
            // The form feed goes before every page but the first, so the output never begins with
            // one.
            if (pageStarted)
            {
                output.Write('\f');
            }
            pageStarted = true;
        }

        public override void StartSubreport(PageSetup pageSetup, int subreportIndex)
        {
            // The stream is opened on the first subreport and shared by all later ones, so every
            // subreport lands in the same output.
            if (output == null)
            {
                // UTF8Encoding(false) writes no byte order mark, so the text starts with the
                // report's first character.
                output = new StreamWriter(OpenOutput(), new UTF8Encoding(false));
            }
        }

        public override void WriteSection(Section section)
        {
            if (section.TopLine)
            {
                WriteLine(section);
            }
            if (section.Table != null)
            {
                WriteTable(section.Table);
            }
            if (section.BottomLine)
            {
                WriteLine(section);
            }
        }

        /// <summary>
        /// Vertical space has no plain-text form, so skips write nothing.
        /// </summary>
        public override void WriteSkip(int height)
        {
        }

        private void WriteLine(Section section)
        {
            // The rule is as wide as the section's table, e.g. columns of 1440 and 2880 twips give
            // 36 dashes; a section without a table gets a single dash.
            int width = section.Table != null ? section.Table.Columns.Sum(c => c.Width) : 0;
            output.WriteLine(new string('-', Math.Max(1, width / TwipsPerChar)));
        }

        private void WriteTable(Table table)
        {
            for (int row = 0; row < table.RowCount; row++)
            {
                var line = new StringBuilder();
                // The table's left offset becomes leading spaces at the same twelve characters to
                // the inch.
                line.Append(' ', table.Left / TwipsPerChar);
                for (int col = 0; col < table.ColumnCount; col++)
                {
                    var cell = table[col, row];
                    // A cell covered by a merge writes nothing; the merging cell's width already
                    // spans its columns.
                    if (IsCovered(table, col, row))
                    {
                        continue;
                    }
                    int width = 0;
                    // The width sums the spanned columns; a span of 0 counts as 1, and a span past
                    // the last column stops there.
                    for (int i = col; i < Math.Min(table.ColumnCount, col + Math.Max(1, cell.ColumnSpan)); i++)
                    {
                        width += table.Columns[i].Width;
                    }
                    // At least one character, even for columns narrower than 120 twips.
                    int chars = Math.Max(1, width / TwipsPerChar);
                    string text = GetText(cell.Content);
                    // Text is cut to one less than the width so at least one space always
                    // separates it from the next column: 12 characters in a 10-character column
                    // keep 9.
                    if (text.Length >= chars)
                    {
                        text = text.Substring(0, chars - 1);
                    }
                    line.Append(Pad(text, chars, cell.Align));
                }
                // TrimEnd drops the padding of the last columns, so lines carry no trailing
                // blanks.
                output.WriteLine(line.ToString().TrimEnd());
            }
        }

        private static bool IsCovered(Table table, int col, int row)
        {
            var state = table.GetMergeState(col, row);
            return state == MergeState.Merged;
        }

        private static string Pad(string text, int width, TextAlignment align)
        {
            switch (align)
            {
                case TextAlignment.Right:
                    // The last character stays a space, as with cut text: "abc" in 10 characters
                    // gives six spaces, "abc", one space.
                    return text.PadLeft(width - 1).PadRight(width);
                case TextAlignment.Center:
                    // "abc" in 10 characters is padded left to (10 + 3) / 2 = 6, then right to 10.
                    return text.PadLeft((width + text.Length) / 2).PadRight(width);
                default:
                    return text.PadRight(width);
            }
        }

        /// <summary>
        /// Subtables show as "[table]"; other non-text content gives an empty cell.
        /// </summary>
        private string GetText(Content content)
        {
            var text = content as TextObject;
            if (text == null)
            {
                var subtable = content as SubtableObject;
                return subtable != null ? "[table]" : "";
            }
            var sb = new StringBuilder();
            foreach (var inline in new InlineFlatIterator(text.Inlines))
            {
                if (inline is NumericRun)
                {
                    // Numbers are formatted in the data's culture, as elsewhere in the report.
                    sb.Append(DynamicContentResolver.FormatNumber((NumericRun)inline, Data.Culture));
                }
                else if (inline is TextRun)
                {
                    sb.Append(((TextRun)inline).Text);
                }
                else if (inline is Br)
                {
                    sb.Append(' ');
                }
            }
            // Line breaks become spaces so a cell never spans more than one console line.
            return sb.ToString().Replace('\n', ' ').Replace('\r', ' ');
        }
    }
}
