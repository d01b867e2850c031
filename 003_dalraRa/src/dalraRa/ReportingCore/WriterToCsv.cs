/*
 * Writes each section's table as comma-separated lines with every cell quoted, while page starts
 * and skips produce nothing. The stream opens on the first StartSubreport and stays open across
 * later subreports until Close.
 */
using System;
using System.Text;
using dalraRa.ReportingCoreBase;
using System.IO;

namespace dalraRa.ReportingCore
{
  class WriterToCsv : LayoutWriter
  {
    public override void Close()
    {
      if (output != null)
      {
        output.Close();
      }
    }

    public override void StartNewPage()
    {
    }

    public override void StartSubreport(PageSetup pageSetup, int subreportIndex)
    {
      if (output == null)
      {
        output = new StreamWriter(OpenOutput(), UTF8Encoding.UTF8);
      }
    }

    public override void WriteSection(Section section)
    {
      // Needs StartSubreport first, since output is null until then. A blank line goes before a
      // table that starts below the section top, and another after the rows when the section is
      // taller than them.
      int curY = 0;
      Table table = section.Table;
      if (table != null)
      {
        curY += table.Top;
        if(curY>0)
          output.WriteLine();
        for (int iRow = 0; iRow < table.RowCount; iRow++)
        {
          curY += table.Rows[iRow].Height;
          for (int iCol = 0; iCol < table.ColumnCount; iCol++)
          {
            TextObject to = table[iCol, iRow].Content as TextObject;
            // Covered cells of a merge are written empty, so later columns keep their positions.
            if(table.GetMergeState(iCol,iRow) == MergeState.MergedInner)
              output.Write("\"\",");
            else if (to != null)
              output.Write("\"" + (to.Text ?? "").Replace("\"", "\"\"") + "\",");
            else
              output.Write("\"\",");
          }
          output.WriteLine();
        }
      }

      if (section.Height > curY)
        output.WriteLine();
    }

    public override void WriteSkip(int height)
    {
    }

    StreamWriter output = null;
  }
}
