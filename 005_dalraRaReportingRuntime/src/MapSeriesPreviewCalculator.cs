/*
 * Produces a map-series preview. After the base trade-area preview runs, it adds a file column to
 * the table named by the meta, naming the column after the first meta field, and gives every row
 * that same embedded template image.
 */
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;

namespace dalraRa.ReportingRuntime
{
    class MapSeriesPreviewCalculator : TradeAreaPreviewCalculator  
    {
        public override void Execute(ReportDataSource reportDataSource)
        {
            base.Execute(reportDataSource);

            MapSeriesMeta mapSeriesMeta = (MapSeriesMeta)this.Meta;

            ReportDataTable table = reportDataSource.Tables[mapSeriesMeta.Name];
            string fieldName = mapSeriesMeta.Fields[0].Name;
            table.Columns.AddNew(fieldName, DataType.File);

            byte[] imageData = Properties.Resources.MapTemplateImg;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                table.Rows[i].SetValue(fieldName,
                    FileSource.Create(fieldName, imageData));
            }
        }
    }
}
