using System;
using System.Collections.Generic;
using System.Linq;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Splits one rendered section over pages. A section that fits the free space comes whole;
    /// one that does not is cut between table rows (rows joined by a row span stay together),
    /// the top line and the space above the table going with the first piece and the space below
    /// and the bottom line with the last. A section without such a cut waits for the next page.
    /// Every call after the first is made on a new page, so from then on at least one piece is
    /// placed even when it is taller than the page.
    /// </summary>
    class SectionPager : PageEnumerator
    {
        private readonly Section section;
        private readonly bool countLines;
        private readonly List<int> groupStarts = new List<int>();
        private int nextGroup;
        private int calls;
        private bool done;

        /// <param name="countLines">Whether line thickness counts toward the height
        /// (CompatibilityFlags.SectionLines), as the renderer counts it.</param>
        public SectionPager(Section section, bool countLines)
        {
            this.section = section;
            this.countLines = countLines;
            var table = section.Table;
            if (table != null)
            {
                int end = 0;
                for (int r = 0; r < table.RowCount; r++)
                {
                    if (r >= end)
                    {
                        groupStarts.Add(r);
                    }
                    for (int c = 0; c < table.ColumnCount; c++)
                    {
                        if (table.GetMergeState(c, r) == MergeState.Owner)
                        {
                            end = Math.Max(end, r + table[c, r].RowSpan);
                        }
                    }
                    end = Math.Max(end, r + 1);
                }
            }
        }

        public override void Next(int freeSpaceOnPage)
        {
            bool newPage = calls++ > 0;
            if (done)
            {
                Current = null;
                MorePages = false;
                return;
            }

            int groups = groupStarts.Count;
            if (nextGroup == 0 && (section.Height == 0 || GetHeight(0, groups) <= freeSpaceOnPage))
            {
                Finish(section);
                return;
            }
            if (nextGroup == 0 && groups < 2)
            {
                // nothing to cut at: the section goes whole onto a new page
                if (newPage)
                {
                    Finish(section);
                }
                else
                {
                    Current = null;
                    MorePages = true;
                }
                return;
            }

            int count = 0;
            while (nextGroup + count < groups && GetHeight(nextGroup, nextGroup + count + 1) <= freeSpaceOnPage)
            {
                count++;
            }
            if (count == 0)
            {
                if (!newPage)
                {
                    Current = null;
                    MorePages = true;
                    return;
                }
                count = 1;
            }
            var piece = CreatePiece(nextGroup, nextGroup + count);
            nextGroup += count;
            if (nextGroup == groups)
            {
                Finish(piece);
            }
            else
            {
                Current = piece;
                MorePages = true;
            }
        }

        private void Finish(Section piece)
        {
            Current = piece;
            MorePages = false;
            done = true;
        }

        private int TopLine
        {
            get { return section.TopLine ? section.TopLineThickness : 0; }
        }

        private int BottomLine
        {
            get { return section.BottomLine ? section.BottomLineThickness : 0; }
        }

        /// <summary>
        /// The height above the first row: top line and the space before the table.
        /// </summary>
        private int Head
        {
            get { return TopLine + section.Table.Top; }
        }

        /// <summary>
        /// The height below the last row: space after the table and bottom line.
        /// </summary>
        private int Tail
        {
            get { return section.Height - Head - section.Table.Height; }
        }

        private int RowStart(int group)
        {
            return group < groupStarts.Count ? groupStarts[group] : section.Table.RowCount;
        }

        private int RowsHeight(int firstGroup, int endGroup)
        {
            int height = 0;
            for (int r = RowStart(firstGroup); r < RowStart(endGroup); r++)
            {
                height += section.Table.Rows[r].Height;
            }
            return height;
        }

        /// <summary>
        /// The height the renderer counts for a piece made of the groups [firstGroup, endGroup).
        /// </summary>
        private int GetHeight(int firstGroup, int endGroup)
        {
            if (section.Table == null)
            {
                return section.Height - (countLines ? 0 : TopLine + BottomLine);
            }
            int height = RowsHeight(firstGroup, endGroup);
            if (firstGroup == 0)
            {
                height += Head - (countLines ? 0 : TopLine);
            }
            if (endGroup == groupStarts.Count)
            {
                height += Tail - (countLines ? 0 : BottomLine);
            }
            return height;
        }

        private Section CreatePiece(int firstGroup, int endGroup)
        {
            bool first = firstGroup == 0;
            bool last = endGroup == groupStarts.Count;
            int top = first ? 0 : Head + RowsHeight(0, firstGroup);
            int rows = RowsHeight(firstGroup, endGroup);
            int height = rows + (first ? Head : 0) + (last ? Tail : 0);

            var piece = (Section)section.Clone();
            var table = TableBuilder.Build(section.Table, RowStart(firstGroup), RowStart(endGroup) - RowStart(firstGroup));
            if (!first)
            {
                table.Top = 0;
                piece.TopLine = false;
                piece.PageBreakBefore = false;
            }
            if (!last)
            {
                piece.BottomLine = false;
                piece.PageBreakAfter = false;
            }
            piece.Table = table;
            piece.Height = height;
            piece.Objects.Clear();
            foreach (var obj in section.Objects)
            {
                if (obj.Top >= top && (obj.Top < top + height || last))
                {
                    var copy = (FloatingElement)obj.Clone();
                    piece.Objects.Add(copy);
                    copy.Top = obj.Top - top;
                }
            }
            return piece;
        }
    }
}
