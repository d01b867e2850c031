/*
 * Maps the column layouts of several tables onto one shared grid of sheet columns, and converts
 * between column numbers and Excel letter references. The ExcelColumns constructor builds a sorted
 * list of column boundaries, adding each table's left offset as an extra first column. It merges
 * boundaries that lie within Accuracy of each other. The indexer, ColWidths, GetPos and
 * ColumnDelimiters all read that list afterwards. UExcel turns zero-based column indexes into
 * letter tokens and parses A1-style cells and ranges; some of its methods take zero-based rows,
 * others keep the row as written. DrawingPattern parses a fixed drawing XML once and hands out
 * clones of its anchor element.
 */
using System;
using System.Collections.Generic;

namespace HTMLext.Converters.Excel {
  /// <summary>
  /// Calculate columns in Excel tables
  /// </summary>
  public class ExcelColumns {
    /// <summary>
    /// Widest of docWidth and every table's own width; GetWidth scales tables without a width to
    /// this value.
    /// </summary>
    private readonly double totalWidth;
    private readonly double symbolScale;
    /// <summary>
    /// Sorted grid boundaries, starting at 0; each pair of neighbouring entries bounds one sheet
    /// column, so there are Count-1 columns.
    /// </summary>
    private readonly List<float> division = new List<float>();
    // 1 inch = 72 points
    private const double PixelsInInch = 72;

    /// <summary>
    /// Order matters: left offsets are applied to every table first, so both the widths measured
    /// next and the boundaries added later include them.
    /// </summary>
    public ExcelColumns(ExcelNode tables, double pWidth, double docWidth) {
      symbolScale = pWidth / docWidth;
      totalWidth = docWidth;
      // 1. Add left offset to table
      foreach (ExcelNode child in tables) {
        AddLeftOffset(child);
      }
      //1. Calculate wideth needed for columns in table
      foreach (ExcelNode child in tables) {
        // A table with its own width can widen the grid beyond docWidth.
        if (child["width"].Length > 0) {
          totalWidth = Math.Max(totalWidth, child.GetAttributeValueDouble("width", 0D));
        }
      }
      //2. Divide columns on subcolumns
      division.Add(0);
      foreach (ExcelNode child in tables) {
        if (child.GetAttributeValue("widths").Length != 0) {
          float[] ws = Utilities.GetWidths(child["widths"]);
          // The running sums are the table's column edges; column widths 50, 50, 100 add
          // boundaries 50, 100 and 200 to the grid.
          float[] cols = GetWidth(ws.Length, child);
          float width = 0;
          foreach (float col in cols) {
            width += col;
            AddToDivision(width);
          }
        }
      }
    }
    private static bool AddLeftOffset(ExcelNode table) {
      if (table["width"].Length > 0) {
        if (!string.IsNullOrEmpty(table["leftOffset"])) {
          double left = table.GetAttributeValueDouble("leftOffset", 0D);
          if (left > 0) {
            table["widths"] = table["leftOffset"] + ";" + table["widths"];
            table["width"] = (table.GetAttributeValueDouble("width", 0) + left).ToString();
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Gives one width per grid column: the gap between neighbouring boundaries times SymbolScale.
    /// Boundaries 0, 50, 150 with scale 0.5 give 25 and 50.
    /// </summary>
    public double[] ColWidths {
      get {
        double[] division = new double[this.division.Count - 1];
        for (int i = 0; i < this.division.Count - 1; i++) {
          division[i] = (this.division[i + 1] - this.division[i]) * SymbolScale;
        }
        return division;
      }
    }
    private float[] GetWidth(int columns, ExcelNode table) {
      float totalWidth = Utilities.GetTotalWidth(table["widths"]);
      float factor = 1;
      if (table.GetAttributeValue("width").Length > 0) {
        factor = (float)table.GetAttributeValueDouble("width", 1);
      }
      float[] ws = Utilities.GetWidths(columns, table["widths"]);
      // factor is used only when the table has its own width; otherwise this.totalWidth is used.
      bool byTable = table["width"].Length > 0;
      for (int i = 0; i < ws.Length; i++) {
        // Each width becomes its share of the sum times the target width: shares 1, 1, 2 with
        // GetTotalWidth returning 4 and width 200 give 50, 50, 100.
        float wTemp = ws[i] / totalWidth * (float)(byTable ? factor : this.totalWidth);
        ws[i] = wTemp;
      }
      return ws;
    }
    /// <summary>
    /// Returns a start and a finish grid index for each of the table's columns. Example with
    /// boundaries 0, 50, 100, 200 and columns 50, 150: the first column gives 0, 0. The second
    /// starts at 1; GetFinishCell finds no match before the last boundary and returns 3, which the
    /// clamp lowers to 2. The result is 0, 0, 1, 2.
    /// </summary>
    public List<int> this[int columns, ExcelNode table] {
      get {
        if (table["widths"].Length == 0) {
          // A table without widths spans the whole grid as one cell, from the first column index
          // to the last.
          return new List<int>(2) { 0, division.Count - 2 };
        }
        // A positive left offset counts as an extra first column, so columns grows by one, and
        // that column's pair is removed before returning.
        bool ofCell = AddLeftOffset(table);
        if (ofCell) {
          columns++;
        }
        float[] cols = GetWidth(columns, table);
        List<int> positions = new List<int>(2 * cols.Length);
        int cell = 0;
        float pos = 0;
        for (int i = 0; i < cols.Length; i++) {
          // 1. Get start cell by position
          cell = GetStartCell(cell, pos);
          positions.Add(cell);
          pos += cols[i];
          // 2. Get finish cell by start cell and position
          cell = GetFinishCell(cell, pos);
          positions.Add(cell);
          // 3. To next cell
          cell++;
        }
        // Only the last finish index is clamped; GetStartCell and GetFinishCell return Count-1,
        // one past the last column, when nothing matches.
        if (positions[positions.Count - 1] > division.Count - 2) {
          positions[positions.Count - 1] = division.Count - 2;  
        }        
        if (ofCell) {
          positions.RemoveAt(0);
          positions.RemoveAt(0);
        }
        return positions;
      }
    }
    /// <summary>
    /// Scans from startCell up to, but not including, the last boundary for one within Accuracy of
    /// pos; a column starts at that index.
    /// </summary>
    private int GetStartCell(int startCell, float pos) {
      for (int i = startCell; i < division.Count - 1; i++) {
        if (division[i] - Accuracy <= pos && pos <= division[i] + Accuracy) {
          return i;
        }
      }
      return division.Count - 1;
    }
    /// <summary>
    /// Finds the boundary past cell that lies within Accuracy of pos and returns the column just
    /// before it, the last column the span covers.
    /// </summary>
    private int GetFinishCell(int cell, float pos) {
      for (int i = cell + 1; i < division.Count - 1; i++) {
        if (division[i] - Accuracy <= pos && pos <= division[i] + Accuracy) {
          return i - 1;
        }
      }
      return division.Count - 1;
    }
    /// <summary>
    /// Tolerance in grid units: nearly equal edges from different tables fall into one boundary and
    /// so share a sheet column.
    /// </summary>
    private const int Accuracy = 5;
    /// <summary>
    /// Keeps division sorted without near duplicates. For each pair of neighbouring boundaries,
    /// start is dropped if it lies within Accuracy of either one, or inserted between them if clear
    /// of both. If no pair matches, start is appended. Example with 0 and 100: adding 50 inserts
    /// it, 103 is dropped and 300 is appended.
    /// </summary>
    private void AddToDivision(float start) {
      for (int i = 0; i < division.Count - 1; i++) {
        if (division[i] - Accuracy < start && start <= division[i] + Accuracy) {
          return;
        } 
        if (division[i] + Accuracy < start && start < division[i + 1] - Accuracy) {
          division.Insert(i + 1, start);
          return;
        } 
        if (division[i + 1] - Accuracy <= start && start < division[i + 1] + Accuracy) {
          return;
        }
      }
      // While the list holds only the initial 0 the loop does not run, so the first value is
      // appended with no tolerance check.
      division.Add(start);
    }
    /// <summary>
    /// Find cell position by coordinate
    /// </summary>
    /// <param name="offSet">Distance to left border, in docus</param>
    /// <returns>Cell number</returns>
    public int GetPos(ref double offSet) {
      int i = 0;
      // The index grows by one each pass, so every boundary is tested.
      for (; i < division.Count - 1; i++) {
        if (offSet <= division[i + 1]) {
          break;
        }
      }
      // Makes offSet relative to the column's left boundary: boundaries 0, 50, 100 and offSet 70
      // give column 1 and offSet 20. Past the last boundary the index is Count-1.
      offSet = offSet - division[i];
      return i;
    }
    /// <summary>
    /// Divides and multiplies by the same constant, so the net effect is truncation toward zero:
    /// 12.7 gives 12. PixelsToPoints does the same.
    /// </summary>
    public static int PointsToPixel(double points) {
      return (int)(points / PixelsInInch * PixelsInInch);
    }
    public static int PixelsToPoints(double pixels) {
      return (int)(pixels / PixelsInInch * PixelsInInch);
    }
    /// <summary>
    /// Converts every boundary, the leading 0 included, so this list has one more entry than
    /// ColWidths.
    /// </summary>
    public List<int> ColumnDelimiters {
      get {
        List<int> resList = new List<int>(division.Count);
        for (int i = 0; i < division.Count; i++) {
          resList.Add(PointsToPixel(division[i]));
        }
        return resList;
      }
    }
    public double SymbolScale {
      get { return symbolScale; }
    }
  }
  /// <summary>
  /// Provide methods for work with Excel files
  /// </summary>
  public class UExcel {
    /// <summary>
    /// No range check: indexes outside 0 to 25 give characters outside the letters.
    /// </summary>
    private static char GetLetterFromInt(int index) {
      return ((char)('A' + index));
    }
    private static int GetIntFromLetter(char letter) {
      return (letter - 'A');
    }
    /// <summary>
    /// Convert Excel token to number of column
    /// </summary>
    /// <example>
    /// 0 -> A , 1 -> B, 25 -> Z, 26 -> AA, 27 -> AB
    /// </example>
    /// <param name="token">Token</param>
    /// <returns>Number of column</returns>
    public static int GetIntFromToken(string token) {
      // Expects upper-case letters; an empty token reaches the last branch, where token[0] throws.
      if (token.Length == 1) {
        return GetIntFromLetter(token[0]);
      } else if (token.Length == 2) {
        // Two-letter tokens follow the 26 single letters: AA is 26, AZ is 51, ZZ is 701.
        return (26 + 26 * GetIntFromLetter(token[0]) + GetIntFromLetter(token[1]));
      } else { /*3*/
        // Three-letter tokens follow the 702 one- and two-letter tokens: AAA is 702.
        return (702 + 26 * (26 * GetIntFromLetter(token[0]) + GetIntFromLetter(token[1])) 
          + GetIntFromLetter(token[2]));
      }
    }
    /// <summary>
    /// Convert index of column to Excel token
    /// </summary>
    /// <example>
    /// 0 -> A , 1 -> B, 25 -> Z, 26 -> AA, 27 -> AB
    /// </example>
    /// <param name="index">Index of column</param>
    /// <returns>Token</returns>
    public static string GetTokenFromInt(int index) {
      if (index < 26) {
        return GetLetterFromInt(index).ToString();
      }
      if (index < 702) {
        // Ex: 26 -> AA
        char first = GetLetterFromInt(index / 26 - 1);
        // Ex: 26 -> A; 27 -> B
        char second = GetLetterFromInt(index % 26);
        return first.ToString() + second.ToString();
      }
      // Every index from 702 up maps to ZZ, so three-letter tokens are never produced.
      return "ZZ";
    }
    /// <summary>
    /// Builds the same token as GetTokenFromInt below 702, but without the ZZ cap: 28 gives AC.
    /// </summary>
    private static string GetCol(int col) {
      string c = GetLetterFromInt((col % 26)).ToString();
      c = (col < 26) ? c : (GetLetterFromInt(col / 26 - 1).ToString() + c);
      return c;
    }
    /// <summary>
    /// Returns the columns first, then the rows as written: B2:D5 gives 1, 3, 2, 5. Without a
    /// colon, rs[1] throws.
    /// </summary>
    public static int[] GetRange(string Range) {
      string[] rs = Range.Split(new char[] { ':' });
      int[] first = GetColRowFromCell(rs[0]);
      int[] second = GetColRowFromCell(rs[1]);
      return new int[] { first[0], second[0], first[1], second[1] };
    }
    /// <summary>
    /// Reads range as column, row, column, row, the order GetRangeRef(string) returns, and writes
    /// rows unchanged: 1, 2, 3, 5 gives B2:D5.
    /// </summary>
    public static string GetRangeRef(int[] range) {
      string colMin = GetTokenFromInt(range[0]);
      string colMax = GetTokenFromInt(range[2]);
      return string.Format("{0}{2}:{1}{3}", colMin, colMax, range[1], range[3]);
    }
    /// <summary>
    /// Create range by first and last column in same row.
    /// </summary>
    /// <param name="colMin">column index of col min</param>
    /// <param name="colMax">column index of col max</param>
    /// <param name="row">the row</param>
    /// <returns> Range</returns>
    public static string GetRangeRef(int colMin, int colMax, int row) {
      // Uses single letters only, so columns from 26 on give no valid token; the row is written
      // unchanged: 0, 2, 4 gives A4:C4.
      char min = GetLetterFromInt(colMin);
      char max = GetLetterFromInt(colMax);
      return string.Format("{0}{2}:{1}{2}", min, max, row);
    }
    /// <summary>
    /// Shifts a reference by x columns and y rows: B2 with 1 and 2 gives C4.
    /// </summary>
    public static string ChangeColRowRef(string Position, int x, int y) {
      int[] pos = GetColRowFromCell(Position);
      pos[0] += x;
      pos[1] += y;
      return GetColRowFromInt(pos);
    }
    /// <param name="Position">Position of type "A1"</param>
    public static int GetColFromCell(string Position) {
      int i = FindDigit(Position);
      return GetIntFromToken(Position.Substring(0, i));
    }
    /// <summary>
    /// Convert numeric position to Excel form
    /// </summary>
    /// <param name="Position">[column index, row index]</param>
    /// <returns>Excel form of position</returns>
    public static string GetColRowFromInt(int[] Position) {
      string c = GetCol(Position[0]);
      string r = Position[1].ToString();
      return c + r;
    }
    /// <summary>
    /// Convert Excel position to numeric form
    /// </summary>
    /// <param name="Position">Excel position</param>
    /// <returns>numeric form of position</returns>
    public static int[] GetColRowFromCell(string Position) {
      // Splits at the first digit and keeps the row as written: AB12 gives 27 and 12.
      int i = FindDigit(Position);
      string c = Position.Substring(0, i);
      int r = int.Parse(Position.Substring(i, Position.Length - i));
      int col = GetIntFromToken(c);
      return new int[] { col, r };
    }
    /// <summary>
    /// Returns -1 when there is no digit, which makes the Substring calls in GetColFromCell and
    /// GetColRowFromCell throw.
    /// </summary>
    private static int FindDigit(string Position) {
      for (int i = 0; i < Position.Length; i++) {
        if (char.IsDigit(Position[i])) {
          return i;
        }
      }
      return -1;
    }
    /// <summary>
    /// Convert from numbers to format "A1"
    /// </summary>
    /// <returns>format "A1"</returns>
    public static string GetColRow(int col, int row) {
      // The row is zero-based here and written one-based: 0, 0 gives A1.
      return GetCol(col) + (row + 1).ToString();
    }
    /// <summary>
    /// Takes zero-based rows, like GetColRow: 0, 0, 2, 4 gives A1:C5.
    /// </summary>
    public static string GetRangeRef(int col1, int row1, int col2, int row2) {
      return string.Format("{0}{1}:{2}{3}", GetTokenFromInt(col1), row1 + 1, GetTokenFromInt(col2), row2 + 1);
    }
    /// <summary>
    /// Returns column, row, column, row with rows as written, whereas GetRange groups the columns
    /// first.
    /// </summary>
    public static int[] GetRangeRef(string range) {
      string[] rs = range.Split(new char[] { ':' });
      int[] first = GetColRowFromCell(rs[0]);
      int[] second = GetColRowFromCell(rs[1]);
      return new int[] { first[0], first[1], second[0], second[1] };
    }
    /// <summary>
    /// Turns the row zero-based, reversing GetColRow(int, int): C5 gives column 2 and row 4.
    /// </summary>
    public static void GetColRow(string pos, out int col, out int row) {
      int[] vs = GetColRowFromCell(pos);
      col = vs[0];
      row = vs[1] - 1;
    }
  }
  /// <summary>
  /// Store drawing pattern
  /// </summary>
  internal static class DrawingPattern {
    /// <summary>
    /// A spreadsheet drawing with one picture in a twoCellAnchor; its blip refers to relationship
    /// rId1.
    /// </summary>
    private const string TwoCellAnchor = @"<?xml version='1.0' encoding='UTF-8' standalone='yes'?>"+
    "<xdr:wsDr xmlns:xdr='http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing' xmlns:a='http://schemas.openxmlformats.org/drawingml/2006/main'>" +
    "<xdr:twoCellAnchor editAs='oneCell'>" +
    "<xdr:from>" +
    "  <xdr:col>0</xdr:col>" +
    "  <xdr:colOff>28575</xdr:colOff>" +
    "  <xdr:row>0</xdr:row>" +
    "  <xdr:rowOff>28575</xdr:rowOff>" +
    "</xdr:from>" +
    "<xdr:to>" +
    "  <xdr:col>0</xdr:col>" +
    "  <xdr:colOff>657225</xdr:colOff>" +
    "  <xdr:row>2</xdr:row>" +
    "  <xdr:rowOff>28575</xdr:rowOff>" +
    "</xdr:to>" +
    "<xdr:pic>" +
    "  <xdr:nvPicPr>" +
    "    <xdr:cNvPr id='1025' name='Draw 1'/>" +
    "    <xdr:cNvPicPr>" +
    "      <a:picLocks noChangeAspect='1' noChangeArrowheads='1'/>" +
    "    </xdr:cNvPicPr>" +
    "  </xdr:nvPicPr>" +
    "  <xdr:blipFill>" +
		"    <a:blip xmlns:r='http://schemas.openxmlformats.org/officeDocument/2006/relationships' r:embed='rId1' cstate='print'/>" +
		"    <a:srcRect/>" +
		"    <a:stretch>" +
		"      <a:fillRect/>" +
		"    </a:stretch>" +
  	"  </xdr:blipFill>" +
  	"  <xdr:spPr bwMode='auto'>" +
		"    <a:xfrm>" +
		"      <a:off x='28575' y='28575'/>" +
		"      <a:ext cx='628650' cy='628650'/>" +
		"    </a:xfrm>" +
    "    <a:prstGeom prst='rect'>" +
		"      <a:avLst/>" +
    "    </a:prstGeom>" +
		"    <a:noFill/>" +
		"    <a:ln w='1'>" +
		"      <a:noFill/>" +
		"      <a:miter lim='800000'/>" +
		"      <a:headEnd/>" +
		"      <a:tailEnd/>" +
    "    </a:ln>" +
  	"  </xdr:spPr>" +
    "</xdr:pic>" +
    "<xdr:clientData fLocksWithSheet='0'/>" +
    "</xdr:twoCellAnchor>" +
    "</xdr:wsDr>";
    /// <summary>
    /// Parsed once by the static constructor and never returned directly.
    /// </summary>
    private static readonly ExcelNode TwoCellAnchorPattern;
    public static ExcelNode CreateTwoCellAnchor() {
      // Each call returns CreateClone of the shared pattern rather than the pattern node itself.
      return (ExcelNode)TwoCellAnchorPattern.CreateClone();
    }
    /// <summary>
    /// Parses the whole drawing document, then keeps only its xdr:twoCellAnchor element as the
    /// pattern.
    /// </summary>
    static DrawingPattern() {
      TwoCellAnchorPattern = ExcelPatterns.CreateNode(TwoCellAnchor);
      TwoCellAnchorPattern = TwoCellAnchorPattern.SelectBySimpleName("xdr:twoCellAnchor");
    }
  }
}
