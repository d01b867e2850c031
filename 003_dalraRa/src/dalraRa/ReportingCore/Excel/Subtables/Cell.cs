/*
 * Models rectangular cell ranges on a grid in half-open form: a Region covers columns from
 * LeftTop.Col up to but not including RightBottom.Col, and rows the same way. Regions keeps a list
 * of multi-cell regions and reports which stored region covers a given cell. AddRegionSafe also
 * refuses any region that would overlap one already stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.ReportingCore.Excel.Subtables
{
    public class Regions
    {
        private readonly List<Region> regions = new List<Region>();
        public List<Region> AllRegions
        {
            get { return regions; }
        }

        public void AddRegion(Region region)
        {
            // Single-cell regions are never stored, so a lone cell is never reported as contained
            // unless a larger stored region covers it.
            if (region.IsCell())
                return;
            regions.Add(region);
        }

        public bool AddRegionSafe(Region region)
        {
            if (region.IsCell())
                return false;

            if (Contains(region.LeftTop))
                return false;

            // Every cell of the new region is checked against every stored region, so the cost
            // grows with area times region count; one shared cell rejects the whole region and
            // nothing is added.
            foreach (Cell cell in region.GetAllCells())
            {
                if (Contains(cell))
                    return false;
            }


            regions.Add(region);
            return true;
        }

        public bool Contains(Cell cell)
        {
            foreach (Region region in regions)
            {
                if (region.Contains(cell))
                    return true;
            }
            return false;
        }

        public Region? GetExtentRegion(Cell cell)
        {
            foreach (Region region in regions)
            {
                if (region.Contains(cell))
                    return region;
            }
            return null;
        }

        public void Delete(int col1, int row1)
        {
            Cell cell = new Cell(col1, row1);
            for (int i = 0; i < regions.Count; i++)
                if (regions[i].Contains(cell))
                    regions.RemoveAt(i);
        }
    }

    public struct Region
    {
        public Cell LeftTop;
        public Cell RightBottom;

        public Region(Cell lt, Cell rb)
        {
            LeftTop = lt;
            RightBottom = rb;
        }

        public Region(int col1, int row1, int col2, int row2)
        {
            LeftTop = new Cell(col1, row1);
            RightBottom = new Cell(col2, row2);
        }

        public bool Contains(Cell cell)
        {
            // RightBottom is exclusive: Region(1,1,3,3) contains cells whose Col and Row are 1 or
            // 2, while (3,1) lies outside.
            return (LeftTop.Row <= cell.Row && cell.Row < RightBottom.Row)
                && (LeftTop.Col <= cell.Col && cell.Col < RightBottom.Col);
        }

        public List<Cell> GetAllCells()
        {
            List<Cell> cells = new List<Cell>();
            for (int col = LeftTop.Col; col < RightBottom.Col; col++)
                for (int row = LeftTop.Row; row < RightBottom.Row; row++)
                    cells.Add(new Cell(col, row));
            return cells;
        }

        public void GetBoundaries(out int col1, out int row1, out int col2, out int row2)
        {
            col1 = LeftTop.Col;
            // Turns the exclusive corner into inclusive bounds: Region(1,1,3,3) yields col1 = row1
            // = 1 and col2 = row2 = 2.
            col2 = RightBottom.Col - 1;
            row1 = LeftTop.Row;
            row2 = RightBottom.Row - 1;
        }

        public bool IsCell()
        {
            // True only for exactly one column by one row, e.g. Region(2,5,3,6).
            return (LeftTop.Col + 1 == RightBottom.Col) && (LeftTop.Row + 1 == RightBottom.Row);
        }
    }

    public struct Cell
    {
        public int Col;
        public int Row;

        public Cell(int col, int row)
        {
            Col = col;
            Row = row;
        }
    }
}
