using System;
using System.Collections.Generic;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Makes tables whose rows are copies of chosen rows of another table, in any order and as
    /// often as wanted; the table's own settings and columns are kept. A merged cell keeps its
    /// span as far as the copied rows follow each other as in the source.
    /// </summary>
    static class TableBuilder
    {
        public static Table Build(Table source, IList<int> rowIndexes)
        {
            var table = (Table)source.Clone();
            table.RowCount = 0;
            table.RowCount = rowIndexes.Count;
            for (int i = 0; i < rowIndexes.Count; i++)
            {
                var sourceRow = source.Rows[rowIndexes[i]];
                var row = table.Rows[i];
                CopyValues(sourceRow, row);
                row.Height = sourceRow.Height;
                row.IsSuppressed = sourceRow.IsSuppressed;
                for (int c = 0; c < source.ColumnCount; c++)
                {
                    CopyCell(source[c, rowIndexes[i]], table[c, i]);
                }
            }
            for (int i = 0; i < rowIndexes.Count; i++)
            {
                for (int c = 0; c < source.ColumnCount; c++)
                {
                    var cell = source[c, rowIndexes[i]];
                    if (source.GetMergeState(c, rowIndexes[i]) != MergeState.Owner)
                    {
                        continue;
                    }
                    int rowSpan = 1;
                    while (rowSpan < cell.RowSpan && i + rowSpan < rowIndexes.Count && rowIndexes[i + rowSpan] == rowIndexes[i] + rowSpan)
                    {
                        rowSpan++;
                    }
                    table.MergeCells(c, i, cell.ColumnSpan, rowSpan);
                }
            }
            return table;
        }

        public static Table Build(Table source, int firstRow, int rowCount)
        {
            var rows = new int[rowCount];
            for (int i = 0; i < rowCount; i++)
            {
                rows[i] = firstRow + i;
            }
            return Build(source, rows);
        }

        private static void CopyCell(TableCell source, TableCell cell)
        {
            CopyValues(source, cell);
            cell.Indent = source.Indent;
            cell.Name = source.Name;
            cell.RowHeader = source.RowHeader;
            cell.ColumnHeader = source.ColumnHeader;
            cell.OverrideStyle = source.OverrideStyle;
            cell.AutoSuppress = source.AutoSuppress;
        }

        /// <summary>
        /// Copies the local values, trigger and bindings; owned children are cloned.
        /// </summary>
        private static void CopyValues(ReportElement source, ReportElement element)
        {
            foreach (var property in new List<ReportProperty>(source.LocalProperties))
            {
                object value = source.GetLocalValue(property);
                var child = value as ReportElement;
                if (property.IsChild && child != null)
                {
                    value = child.Clone();
                }
                element.SetValue(property, value);
            }
            element.Trigger = source.Trigger;
            foreach (var binding in source.Bindings)
            {
                element.Bindings.Add(binding.Clone());
            }
        }
    }
}
