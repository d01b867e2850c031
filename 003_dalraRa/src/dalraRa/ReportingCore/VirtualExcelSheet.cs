/*
 * Maps a free-form layout measured in twips onto an Excel grid. Callers first add the edges of
 * tables and cells. ProcessBoundaries, run through CreateExcelColumns or CalculateBoundaries, then
 * sorts and thins those edges into one index array per axis. After that, positions convert to
 * 1-based column and row numbers and A1 references, and references convert back to twip
 * rectangles. Static helpers convert between column letters and numbers and parse or compare
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dalraRa.ReportingCoreBase;
using System.Drawing;

namespace dalraRa.ReportingCore
{
  public class VirtualExcelSheet
  {
    /// <summary>
    /// Holds one axis. Edges are collected in a HashSet, so duplicates collapse. After processing,
    /// a sorted array holds at index i the edge where grid line i starts.
    /// </summary>
    class Boundaries
    {
      public void AddBoundary(int boundaryTwips)
      {
        m_boundariesInTwips.Add(boundaryTwips);
      }

      public void ProcessBoundaries()
      {
        // With no edges the arrays stay unset, so the lookups below can only be used once at least
        // one edge was added.
        if (m_boundariesInTwips.Count == 0)
          return;

        m_boundary2Idx = new Dictionary<int, int>();

        var sorted = m_boundariesInTwips.ToList();
        sorted.Sort();

        var boundariesWH = new List<int>();
        int cur = sorted[sorted.Count - 1];
        boundariesWH.Add(cur);

        for (int i = sorted.Count - 2; i >= 0; i--)
        {
          int tmp = sorted[i];
          // Walking from the largest edge downwards, a value is kept only if it lies more than
          // c_threshold below the last kept one. Closer edges merge into the larger one.
          if (cur - sorted[i] > c_threshold)
          {
            boundariesWH.Add(tmp);
            cur = tmp;
          }
        }

        boundariesWH.Reverse();

        // A sentinel one twip past the largest edge lets GetHeightByIdx work on the last real
        // index. For example, edges {0, 1440, 2880} give [0, 1440, 2880, 2881], and index 2 has
        // height 1.
        boundariesWH.Add(boundariesWH[boundariesWH.Count - 1] + 1);

        m_idx2Boundary = boundariesWH.ToArray();
        for (int i = 0; i < m_idx2Boundary.Length; i++)
          m_boundary2Idx[m_idx2Boundary[i]] = i;
      }

      public int GetHeightByIdx(int idx)
      {
        return m_idx2Boundary[idx + 1] - m_idx2Boundary[idx];
      }

      public int GetBoundaryByIdx(int idx)
      {
        return m_idx2Boundary[idx];
      }

      /// <summary>
      /// An exact edge returns its index. Any other value returns the index of the next larger
      /// edge, or the last index when it lies past all of them. With [0, 1440, 2880, 2881], 1000
      /// gives 1 and 5000 gives 3.
      /// </summary>
      public int GetIdxByBoundary(int boundaryTwips)
      {
        int idx = Array.BinarySearch(m_idx2Boundary, boundaryTwips);
        if (idx < 0)
        {
          idx = ~idx;
          if (idx < 0)
            idx = 0;
          else if (idx == m_idx2Boundary.Length)
            return idx - 1; // Width/height does not include right/bottom boarder
        }
        return idx;
      }

      /// <summary>
      /// Here a non-exact value maps to the edge at or below it, and delta is the number of twips
      /// beyond that edge: 1000 gives index 0 and delta 1000. A value below the first edge gives
      /// index 0 and a negative delta.
      /// </summary>
      public void GetIdxByBoundary(int b, out int index, out int delta)
      {
        index = Array.BinarySearch(m_idx2Boundary, b);
        if (index < 0)
        {
          index = ~index - 1;
          if (index < 0)
            index = 0;
          delta = b - m_idx2Boundary[index];
        }
        else
          delta = 0;
      }

      public int GetBoundariesCount()
      {
        return m_idx2Boundary.Length;
      }

      HashSet<int> m_boundariesInTwips = new HashSet<int>();
      int c_threshold;
      Dictionary<int, int> m_boundary2Idx;
      int[] m_idx2Boundary;
    }

    Boundaries m_columnBoundariesInTwips = new Boundaries();
    Boundaries m_rowBoundariesInTwips = new Boundaries();

    public VirtualExcelSheet() { }

    public void AddColumnBoundary(int boundaryTwips)
    {
      m_columnBoundariesInTwips.AddBoundary(boundaryTwips);
    }

    public void AddRowBoundary(int boundaryTwips)
    {
      m_rowBoundariesInTwips.AddBoundary(boundaryTwips);
    }

    /// <summary>
    /// Adds the table's left edge and then the running right edge after each column width, so n
    /// columns give n + 1 edges.
    /// </summary>
    public void AddTableColumnsBoundaries(Table table, int tableX)
    {
      int left = tableX + table.Left;
      AddColumnBoundary(left);

      foreach (TableColumn column in table.Columns)
      {
        left += column.Width;
        AddColumnBoundary(left);
      }
    }

    public void AddCellBoundaries(int X, int Y, Size cellSize)
    {
      AddColumnBoundary(X);
      AddColumnBoundary(X + cellSize.Width);
      AddRowBoundary(Y);
      AddRowBoundary(Y + cellSize.Height);
    }

    static char[] s_numbers = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
    static string s_abc = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    static int s_abc_length = s_abc.Length;

    /// <summary>
    /// Must run after all edges are added. It processes rows as well, so cell references can be
    /// computed afterwards. The loop stops before the sentinel, so the last column written is one
    /// twip wide.
    /// </summary>
    public DocumentFormat.OpenXml.Spreadsheet.Columns CreateExcelColumns()
    {
      m_rowBoundariesInTwips.ProcessBoundaries();
      m_columnBoundariesInTwips.ProcessBoundaries();

      var columns = new DocumentFormat.OpenXml.Spreadsheet.Columns();
      int count = m_columnBoundariesInTwips.GetBoundariesCount();
      for (int i = 0; i < count - 1; i++)
      {
        int width = m_columnBoundariesInTwips.GetHeightByIdx(i);
        double wSymb = ToSymbols(width);
        // Excel column numbers are 1-based, hence i + 1.
        var idxToSet = (UInt32)(i + 1);
        var column = new DocumentFormat.OpenXml.Spreadsheet.Column()
        {   Min = idxToSet,
            Max = idxToSet,
            Width = wSymb,
            CustomWidth = true,
        };
        columns.Append(column);
      }
      return columns;
    }

    /// <summary>
    /// rowIdx is 0-based and is turned into the Excel row number. The range ends at the boundary
    /// count minus two, which leaves out the one-twip column after the last edge. With edges [0,
    /// 1440, 2880, 2881], rowIdx 4 yields "A5:B5".
    /// </summary>
    public string GetRowRange(int rowIdx)
    {
      ++rowIdx;
      int idx = m_columnBoundariesInTwips.GetBoundariesCount() - 2;
      if (idx == 0)
        return string.Format("A{0}", rowIdx);
      return string.Format("A{0}:{1}{2}", rowIdx, GetExcelColumnID(idx), rowIdx);
    }

    /// <summary>
    /// Unlike GetRowRange, rowIdx is used unchanged as the Excel row number.
    /// </summary>
    public string GetFirstRowCellIdx(int rowIdx)
    {
      return string.Format("A{0}", rowIdx);
    }

    /// <summary>
    /// The top-left corner maps to the edge index plus one, while the far edges use their index as
    /// is, because column k spans edges k-1 to k. With column edges [0, 1440, 2880, 2881], a cell
    /// at X 0 with width 1440 gives left 1 and right 1, which is the single column A.
    /// </summary>
    public string GetExcelCellRange(int columnBoundaryTwips, int rowBoundaryTwips, Size size, out string excelCellReference,
      out bool isRange)
    {
      int rowIdx = m_rowBoundariesInTwips.GetIdxByBoundary(rowBoundaryTwips) + 1;
      int colIdxLeft = m_columnBoundariesInTwips.GetIdxByBoundary(columnBoundaryTwips) + 1;
      int colIdxRight = m_columnBoundariesInTwips.GetIdxByBoundary(columnBoundaryTwips + size.Width);
      int rowIdxBottom = m_rowBoundariesInTwips.GetIdxByBoundary(rowBoundaryTwips + size.Height);
      int colIdxRightBorder = m_columnBoundariesInTwips.GetBoundariesCount();
      // A far edge that resolves to the sentinel is pulled back to the last real column.
      if (colIdxRightBorder == colIdxRight + 1)
        --colIdxRight;

      // A zero-width cell still covers its left column.
      if (colIdxRight < colIdxLeft)
        colIdxRight = colIdxLeft;

      excelCellReference = string.Format("{0}{1}", GetExcelColumnID(colIdxLeft), rowIdx);
      if (colIdxLeft == colIdxRight && rowIdx == rowIdxBottom)
      {
        isRange = false;
        return excelCellReference;
      }
      isRange = true;
      return string.Format("{0}:{1}{2}", excelCellReference, GetExcelColumnID(colIdxRight), rowIdxBottom);
    }

    public string GetExcelCellReference(int columnBoundaryTwips, int rowBoundaryTwips)
    {
      int rowIdx = m_rowBoundariesInTwips.GetIdxByBoundary(rowBoundaryTwips) + 1;
      int colIdx = m_columnBoundariesInTwips.GetIdxByBoundary(columnBoundaryTwips) + 1;
      return GetExcelCellReferenceByIndexes(colIdx, rowIdx);
    }

    public static string GetExcelCellReferenceByIndexes(int colIdx, int rowIdx)
    {
      return string.Format("{0}{1}", GetExcelColumnID(colIdx), rowIdx);
    }

    /// <summary>
    /// Reverses the lookups above: the Excel row number minus one is the index of the row's top
    /// edge.
    /// </summary>
    public int GetExcelCellRowBoundary(string cellReference)
    {
      int rowIdx;
      string columnIDx;
      ParceCellReference(cellReference, out columnIDx, out rowIdx);
      return m_rowBoundariesInTwips.GetBoundaryByIdx(rowIdx - 1);
    }

    public void GetExcelCellBoundaries(string cellReference, out int X, out int Y, out int Width, out int Height)
    {
      int rowIdx;
      string columnIDx;
      ParceCellReference(cellReference, out columnIDx, out rowIdx);
      Y = m_rowBoundariesInTwips.GetBoundaryByIdx(rowIdx - 1);
      Height = m_rowBoundariesInTwips.GetHeightByIdx(rowIdx - 1);
      int colIdx = GetNumberByColumnName(columnIDx);
      X = m_columnBoundariesInTwips.GetBoundaryByIdx(colIdx - 1);
      Width = m_columnBoundariesInTwips.GetHeightByIdx(colIdx - 1);
    }

    public void GetColumnIndex(int columnBoundary, out int columnIndex, out int delta)
    {
      m_columnBoundariesInTwips.GetIdxByBoundary(columnBoundary, out columnIndex, out delta);
    }

    public void GetRowIndex(int rowBoundary, out int rowIndex, out int delta)
    {
      m_rowBoundariesInTwips.GetIdxByBoundary(rowBoundary, out rowIndex, out delta);
    }

    public int GetRowIndex(int rowBoundary)
    {
      return m_rowBoundariesInTwips.GetIdxByBoundary(rowBoundary);
    }

    public int GetRowHeight(int rowIndex)
    {
      return m_rowBoundariesInTwips.GetHeightByIdx(rowIndex);
    }

    public void CalculateBoundaries()
    {
      m_rowBoundariesInTwips.ProcessBoundaries();
      m_columnBoundariesInTwips.ProcessBoundaries();
    }

    /// <summary>
    /// Orders references by row first and then by column, so "B2" sorts before "A3".
    /// </summary>
    public static int CompareCellReferences(string cellRef1, string cellRef2)
    {
      int rowIdx1, rowIdx2;
      string id1, id2;
      ParceCellReference(cellRef1, out id1, out rowIdx1);
      ParceCellReference(cellRef2, out id2, out rowIdx2);
      if (rowIdx1 != rowIdx2)
        return rowIdx1 < rowIdx2 ? -1 : 1;

      var idx1 = GetNumberByColumnName(id1);
      var idx2 = GetNumberByColumnName(id2);
      if (idx1 == idx2)
        return 0;
      return idx1 < idx2 ? -1 : 1;
    }

    /// <summary>
    /// Reads the letters as bijective base 26, so "AB" is 1 times 26 plus 2, which is 28. Only
    /// uppercase letters give meaningful numbers.
    /// </summary>
    private static int GetNumberByColumnName(string colName)
    {
      int idx = 0, coef = 1;
      for (int i = colName.Length - 1; i >= 0; i--)
      {
        idx += coef * (colName[i] - 'A' + 1);
        coef *= s_abc.Length;
      }

      return idx;
    }

    /// <summary>
    /// Increments the letters with a carry from the right, so "AZ" becomes "BA". A carry out of the
    /// first letter adds a leading A, so "ZZ" becomes "AAA", and the buffer keeps one spare slot
    /// for that letter.
    /// </summary>
    public static string GetNextExcelColumnID(string columnId)
    {
      int hasOvrFlow = 1;
      var res = new char[columnId.Length + 1];
      int counter = 0;
      for (int i = columnId.Length - 1; i >= 0; i--)
      {
        int val = columnId[i] - 'A';
        val += hasOvrFlow;

        if (val >= s_abc.Length)
        {
          val %= s_abc.Length;
          hasOvrFlow = 1;
        }
        else
          hasOvrFlow = 0;
        res[res.Length - ++counter] = s_abc[val];
      }

      if (hasOvrFlow > 0)
        res[res.Length - ++counter] = 'A';

      return new string(res, res.Length - counter, counter);
    }

    public static void ParceCellReference(string cellRef, out string colName, out int rowIdx)
    {
      // Splits at the first digit. If the reference has no digit, IndexOfAny returns -1 and
      // Substring throws.
      var dd = cellRef.IndexOfAny(s_numbers);
      colName = cellRef.Substring(0, dd);
      rowIdx = int.Parse(cellRef.Substring(dd));
    }

    public static string GetExcelColumnID(uint colIdx)
    {
      return GetExcelColumnID((int)colIdx);
    }

    /// <summary>
    /// Inverse of GetNumberByColumnName. For 28, (27 % 26) = 1 selects B, preceded by
    /// GetExcelColumnID(1) = A, giving "AB". An input of 0 gives an empty string.
    /// </summary>
    public static string GetExcelColumnID(int colIdx)
    {
      if (colIdx == 0)
        return String.Empty;
      string id = "";
      if (colIdx <= s_abc_length)
        id += s_abc[colIdx - 1];
      else
      {
        int charCode = (colIdx - 1) % s_abc_length;
        id = GetExcelColumnID((colIdx - 1) / s_abc_length) + s_abc[charCode];
      }
      return id;
    }

    private double ToSymbols(int twips)
    {
      // Twips divided by 20 give points, and times 96 over 72 give pixels at 96 DPI, which are
      // then divided by 7.5. For example, 1440 twips become 72 pt, then 96 px, then 12.8.
      return twips / 20d / 72d * 96d / 7.5;
    }
  }
}
