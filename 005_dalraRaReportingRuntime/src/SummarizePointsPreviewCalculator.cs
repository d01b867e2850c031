/*
 * Fills the preview table with synthetic values. It adds an optional group column and a column for
 * each Points or PointCount sum, then draws one random base per sum. Each row gets base times (row
 * index + 1), so a base of 250 gives 250, 500, 750 down the rows.
 */
using System;
using System.Collections.Generic;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;

namespace dalraRa.ReportingRuntime
{
    internal class SummarizePointsPreviewCalculator : TradeAreaPreviewCalculator
    {
        public override void Execute(ReportDataSource reportDataSource)
        {
            base.Execute(reportDataSource);
            var meta = (SummarizePointsMeta)Meta;
            var table = reportDataSource.Tables[meta.Name];
            var standardValues = new Dictionary<string, double>();
            var groupBy = meta.GroupBy;
            if(groupBy != null)
            {
                var groupByName = groupBy.Name;
                table.Columns.AddNew(groupByName, DataType.String);
            }
            foreach (Sum field in Meta.Fields)
            {
                var name = field.Name;
                switch (field.SumType)
                {
                    case SumType.Points:
                        table.Columns.AddNew(name, DataType.Integer);
                        // Points bases fall between 0 and 100000, and PointCount bases between 0
                        // and 1000.
                        standardValues[name] = BARandom.NextDouble() * 100000d;
                        break;
                    case SumType.PointCount:
                        table.Columns.AddNew(name, DataType.Double);
                        standardValues[name] = BARandom.NextDouble() * 1000d;
                        break;
                }
            }
            for (var i = 0; i < table.Rows.Count; i++)
            {
                var row = table.Rows[i];
                if(groupBy != null)
                {
                    var name = groupBy.Name;
                    // The group value is taken per row index, so each row can get its own label.
                    row.SetValue(name, GetStandardValue(name, i));
                }
                foreach (Sum sum in Meta.Fields)
                {
                    var name = sum.Name;
                    row.SetValue(name, standardValues[name] * (i + 1));
                }
            }
        }
    }
}
