/*
 * Tracks which grid cell each successive element lands in when cells can span several rows and
 * columns. Spans are recorded as merge rectangles, and each new element skips columns that a
 * recorded merge covers in the current row.
 */
using System;
using System.Collections.Generic;
using HTMLext.Converters.Pdf;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
  public class SpannedTable
  {
    #region public part

    public int ColCount { get; set; }
    public int Column { get; set; }

    public SpannedTable(int colCount)
    {
      ColCount = colCount;
    }

    /// <summary>
    /// Must be called before the first AddElement, since the row counter starts at -1.
    /// </summary>
    public void AddRow()
    {
      curRowId++;
      curColId = GetFreeColId(0);
    }

    public void AddElement(int rowspan, int colspan)
    {
      // Column exposes the chosen 0-based column. -1 means no remaining column of this row is
      // free.
      Column = curColId = GetFreeColId(curColId);
      if (curColId == -1)
        throw new Exception("All cells are described!");

      if (rowspan > 1 || colspan > 1)
      {
        int rowBeg = curRowId;
        int colBeg = curColId;
        ExMerge merge = new ExMerge
        {
          rowBeg = rowBeg,
          rowEnd = rowBeg + rowspan - 1,
          colBeg = colBeg,
          colEnd = colBeg + colspan - 1,
        };
        // Single cells are not recorded, because only spans can cover cells of later rows or
        // columns.
        mergeCells.Add(merge);
      }
      curColId++;
    }

    #endregion

    #region private part

    readonly List<ExMerge> mergeCells = new List<ExMerge>();
    int curRowId = -1;
    int curColId;

    private int GetFreeColId(int start)
    {
      for (int i = start; i < ColCount; i++)
      {
        bool used = false;
        foreach (ExMerge m in mergeCells)
        {
          if (m.Includes(curRowId, i))
          {
            used = true;
            break;
          }
        }
        if (!used)
        {
          return i;
        }
      }
      return -1;
    }

    #endregion
  }
}
