using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using dalraRa.ReportingCoreBase;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using Color = System.Drawing.Color;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Collects the fonts, fills, borders, number formats and cell formats that the cells of a
    /// workbook use, each once, and gives every cell the index of its cell format. ApplyStyles
    /// writes the collections into the stylesheet when the workbook is complete.
    /// </summary>
    class ExcelStyleSheetHelper
    {
        // Excel numbers its own number formats below 164.
        private const uint FirstCustomNumberFormatId = 164;

        private readonly Stylesheet m_stylesheet;
        private readonly StyleList<Font> m_fonts = new StyleList<Font>();
        private readonly StyleList<Fill> m_fills = new StyleList<Fill>();
        private readonly StyleList<Border> m_borders = new StyleList<Border>();
        private readonly StyleList<CellFormat> m_cellFormats = new StyleList<CellFormat>();
        private readonly Dictionary<string, uint> m_numberFormats = new Dictionary<string, uint>();

        /// <summary>
        /// Items in the order of their indices, found again by a key of their values.
        /// </summary>
        private class StyleList<T> where T : OpenXmlElement
        {
            private readonly Dictionary<string, uint> m_ids = new Dictionary<string, uint>();

            public readonly List<T> Items = new List<T>();

            public uint GetId(string key, Func<T> create)
            {
                uint id;
                if (!m_ids.TryGetValue(key, out id))
                {
                    id = (uint)Items.Count;
                    Items.Add(create());
                    m_ids.Add(key, id);
                }
                return id;
            }
        }

        public ExcelStyleSheetHelper(Stylesheet stylesheet)
        {
            m_stylesheet = stylesheet;

            // The first font, the two first fills (none and gray125, as Excel requires) and an
            // empty border make up the default cell format 0.
            GetFontId(TableCell.DefaultFontFamily, TableCell.DefaultFontSize, false, false, false, Color.Black);
            m_fills.GetId("none", () => new Fill(new PatternFill() { PatternType = PatternValues.None }));
            m_fills.GetId("gray125", () => new Fill(new PatternFill() { PatternType = PatternValues.Gray125 }));
            GetBorderId(new Thick(0));
            GetCellFormatId(0, 0, 0, 0, null);
        }

        /// <summary>
        /// Writes the collected styles into the stylesheet, in the order its schema asks for.
        /// </summary>
        public void ApplyStyles()
        {
            m_stylesheet.RemoveAllChildren();

            if (m_numberFormats.Count > 0)
            {
                var numberingFormats = new NumberingFormats() { Count = (uint)m_numberFormats.Count };
                foreach (var format in m_numberFormats.OrderBy(f => f.Value))
                {
                    numberingFormats.Append(new NumberingFormat() { NumberFormatId = format.Value, FormatCode = format.Key });
                }
                m_stylesheet.Append(numberingFormats);
            }

            m_stylesheet.Append(new Fonts(m_fonts.Items) { Count = (uint)m_fonts.Items.Count });
            m_stylesheet.Append(new Fills(m_fills.Items) { Count = (uint)m_fills.Items.Count });
            m_stylesheet.Append(new Borders(m_borders.Items) { Count = (uint)m_borders.Items.Count });
            m_stylesheet.Append(new CellStyleFormats(new CellFormat() { NumberFormatId = 0U, FontId = 0U, FillId = 0U, BorderId = 0U }) { Count = 1U });
            m_stylesheet.Append(new CellFormats(m_cellFormats.Items) { Count = (uint)m_cellFormats.Items.Count });
            m_stylesheet.Append(new CellStyles(new CellStyle() { Name = "Normal", FormatId = 0U, BuiltinId = 0U }) { Count = 1U });
        }

        /// <summary>
        /// A cell filled with one colour, as the cells of a section's top and bottom lines are.
        /// </summary>
        public void SetCellStyle(Cell cell, Color color)
        {
            cell.StyleIndex = GetCellFormatId(0, 0, GetFillId(color), 0, null);
        }

        /// <summary>
        /// The font, colours, border and alignment of a table cell, and the number format of its
        /// value (none for text).
        /// </summary>
        public void SetCellStyle(Cell cell, TableCell tableCell, string numberFormat)
        {
            bool bold = GetFlag(tableCell, StyledElement.IsBoldProperty, inline => inline.IsBold);
            bool italic = GetFlag(tableCell, StyledElement.IsItalicProperty, inline => inline.IsItalic);
            bool underline = GetFlag(tableCell, StyledElement.IsUnderlinedProperty, inline => inline.IsUnderlined);

            uint fontId = GetFontId(tableCell.FontFamily, tableCell.FontSize, bold, italic, underline, tableCell.ForeColor);
            uint fillId = GetFillId(tableCell.BackColor);
            uint borderId = GetBorderId(tableCell.Border);
            uint numberFormatId = GetNumberFormatId(numberFormat);
            var alignment = new Alignment()
            {
                Horizontal = ToHorizontal(tableCell.Align),
                Vertical = ToVertical(tableCell.VAlign),
                WrapText = true
            };
            // One indent level is about three characters, taken as 20 points here.
            uint indent = (uint)(tableCell.Indent / (20 * Twips.PerPoint));
            if (indent > 0 && alignment.Horizontal.Value == HorizontalAlignmentValues.Left)
            {
                alignment.Indent = indent;
            }
            cell.StyleIndex = GetCellFormatId(numberFormatId, fontId, fillId, borderId, alignment);
        }

        /// <summary>
        /// Only a border, for the cells that take a merged range's edges.
        /// </summary>
        public void SetCellStyle(Cell cell, Thick border)
        {
            cell.StyleIndex = GetCellFormatId(0, 0, 0, GetBorderId(border), null);
        }

        /// <summary>
        /// A text cell shows bold (italic, underlined) when its style says so, or when every run of
        /// its text does: a single run then carries the style of its cell.
        /// </summary>
        private static bool GetFlag(TableCell tableCell, ReportProperty property, Func<TextInline, bool> ofInline)
        {
            if ((bool?)tableCell.GetValue(property) ?? false)
            {
                return true;
            }
            var text = tableCell.Content as TextObject;
            if (text == null)
            {
                return false;
            }
            var runs = new InlineFlatIterator(text.Inlines).Where(i => i is TextRun || i is NumericRun).ToList();
            return runs.Count > 0 && runs.All(ofInline);
        }

        private uint GetFontId(string family, float size, bool bold, bool italic, bool underline, Color color)
        {
            string rgb = ToRgb(color);
            string key = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}|{4}|{5}", family, size, bold, italic, underline, rgb);
            return m_fonts.GetId(key, () =>
            {
                // Children in the order of the schema: b, i, u, sz, color, name.
                var font = new Font();
                if (bold)
                {
                    font.Append(new Bold());
                }
                if (italic)
                {
                    font.Append(new Italic());
                }
                if (underline)
                {
                    font.Append(new Underline());
                }
                font.Append(new FontSize() { Val = size });
                font.Append(new DocumentFormat.OpenXml.Spreadsheet.Color() { Rgb = rgb });
                font.Append(new FontName() { Val = family });
                return font;
            });
        }

        /// <summary>
        /// A transparent colour fills nothing.
        /// </summary>
        private uint GetFillId(Color color)
        {
            if (color.A == 0)
            {
                return 0;
            }
            string rgb = ToRgb(color);
            return m_fills.GetId(rgb, () => new Fill(new PatternFill(
                new ForegroundColor() { Rgb = rgb },
                new BackgroundColor() { Indexed = 64U }) { PatternType = PatternValues.Solid }));
        }

        private uint GetBorderId(Thick border)
        {
            return m_borders.GetId(border.ToString(), () => new Border(
                CreateBorderSide(new LeftBorder(), border.Left),
                CreateBorderSide(new RightBorder(), border.Right),
                CreateBorderSide(new TopBorder(), border.Top),
                CreateBorderSide(new BottomBorder(), border.Bottom),
                new DiagonalBorder()));
        }

        /// <summary>
        /// Up to one point is a thin line, up to two points a medium one, more a thick one.
        /// </summary>
        private static BorderPropertiesType CreateBorderSide(BorderPropertiesType side, int twips)
        {
            if (twips <= 0)
            {
                return side;
            }
            side.Style = twips <= Twips.PerPoint ? BorderStyleValues.Thin : twips <= 2 * Twips.PerPoint ? BorderStyleValues.Medium : BorderStyleValues.Thick;
            side.Append(new DocumentFormat.OpenXml.Spreadsheet.Color() { Rgb = "FF000000" });
            return side;
        }

        private uint GetNumberFormatId(string numberFormat)
        {
            if (string.IsNullOrEmpty(numberFormat))
            {
                return 0;
            }
            uint id;
            if (!m_numberFormats.TryGetValue(numberFormat, out id))
            {
                id = FirstCustomNumberFormatId + (uint)m_numberFormats.Count;
                m_numberFormats.Add(numberFormat, id);
            }
            return id;
        }

        private uint GetCellFormatId(uint numberFormatId, uint fontId, uint fillId, uint borderId, Alignment alignment)
        {
            string key = string.Format("{0}|{1}|{2}|{3}|{4}", numberFormatId, fontId, fillId, borderId, alignment == null ? "" : alignment.OuterXml);
            return m_cellFormats.GetId(key, () =>
            {
                var format = new CellFormat()
                {
                    NumberFormatId = numberFormatId,
                    FontId = fontId,
                    FillId = fillId,
                    BorderId = borderId,
                    FormatId = 0U
                };
                if (numberFormatId != 0)
                {
                    format.ApplyNumberFormat = true;
                }
                if (fontId != 0)
                {
                    format.ApplyFont = true;
                }
                if (fillId != 0)
                {
                    format.ApplyFill = true;
                }
                if (borderId != 0)
                {
                    format.ApplyBorder = true;
                }
                if (alignment != null)
                {
                    format.ApplyAlignment = true;
                    format.Append(alignment);
                }
                return format;
            });
        }

        private static HorizontalAlignmentValues ToHorizontal(TextAlignment align)
        {
            switch (align)
            {
                case TextAlignment.Right:
                    return HorizontalAlignmentValues.Right;
                case TextAlignment.Center:
                    return HorizontalAlignmentValues.Center;
                case TextAlignment.Justify:
                    return HorizontalAlignmentValues.Justify;
                default:
                    return HorizontalAlignmentValues.Left;
            }
        }

        private static VerticalAlignmentValues ToVertical(VerticalAlignment align)
        {
            switch (align)
            {
                case VerticalAlignment.Center:
                    return VerticalAlignmentValues.Center;
                case VerticalAlignment.Bottom:
                    return VerticalAlignmentValues.Bottom;
                case VerticalAlignment.Stretch:
                    return VerticalAlignmentValues.Justify;
                default:
                    return VerticalAlignmentValues.Top;
            }
        }

        private static string ToRgb(Color color)
        {
            return string.Format("FF{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }
    }
}
