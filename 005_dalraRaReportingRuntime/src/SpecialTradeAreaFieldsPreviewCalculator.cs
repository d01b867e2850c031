/*
 * Fills the special trade-area fields for a report preview. After the base preview calculator
 * runs, one numeric column is added per template field to the table named by Meta.Name, and every
 * existing row gets GetStandardValue for that field name and row index.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BAInterfaces;
using Shared = dalraRa.Shared;
using Reporting = dalraRa.ReportingCoreBase;
using ReportTemplates = dalraRa.ReportTemplates;
using Common = dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    class SpecialTradeAreaFieldsPreviewCalculator : TradeAreaPreviewCalculator
    {
        public override void Execute(Reporting.ReportDataSource reportDataSource)
        {
            base.Execute(reportDataSource);

            Reporting.ReportDataTable outputTable = reportDataSource.Tables[Meta.Name];

            foreach(ReportTemplates.FieldMeta f in this.Meta.Fields)
            {
                outputTable.Columns.AddNew(f.Name, Reporting.DataType.Numeric);
            }

            // Relies on base.Execute having already created the table and its rows, since no rows
            // are added here.
            for(int i = 0; i < outputTable.Rows.Count; i++)
            {
                foreach(ReportTemplates.FieldMeta f in this.Meta.Fields)
                {
                    string name = f.Name;
                    outputTable.Rows[i].SetValue(name, GetStandardValue(name, i));
                }
            }
        }
    }
}
