using System;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// The data of a table of contents: one table, "toc", with a row per report of the job that
    /// goes into the contents; TITLE holds the report's title and PAGE the page it starts on.
    /// A TOC template reads it through a query without a table name (or with "toc").
    /// </summary>
    class TocDataSource : ReportDataSource
    {
        public const string TableName = "toc";

        public TocDataSource()
        {
            Table = new ReportDataTable(TableName);
            Table.Columns.AddNew("TITLE", DataType.String);
            Table.Columns.AddNew("PAGE", DataType.Integer);
            Tables.Add(Table);
        }

        public ReportDataTable Table { get; private set; }
    }
}
