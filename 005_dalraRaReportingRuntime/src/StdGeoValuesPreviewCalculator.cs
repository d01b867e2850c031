/*
 * Fills the preview table with placeholders after the base run. A string column is added for each
 * template field, and every existing row gets the field name in brackets, so a field "Pop" shows
 * "[Pop]".
 */
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;

namespace dalraRa.ReportingRuntime
{
    internal class StdGeoValuesPreviewCalculator : TradeAreaPreviewCalculator
    {
        public override void Execute(ReportDataSource reportDataSource)
        {
            base.Execute(reportDataSource);
            var meta = (StdGeoValuesMeta)Meta;
            var table = reportDataSource.Tables[meta.Name];
            foreach (var field in meta.Fields)
            {
                table.Columns.AddNew(field.Name, DataType.String);
            }
            for (var i = 0; i < table.Rows.Count; i++)
            {
                var row = table.Rows[i];
                foreach (var field in meta.Fields)
                {
                    var name = field.Name;
                    row.SetValue(name, string.Format("[{0}]", name));
                }
            }
        }
    }
}
