/*
 * Flattens the "headers" and "demographics" tables into one table that the older report engine can
 * render. Save builds the column list from every headers column plus each metadata field that
 * exists in demographics. It then queries headers joined to demographics, copies each joined
 * record into a new row, and replaces the two tables with the flat one. Finally it sets ReportType
 * and TemplateName from the metadata and calls base.Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dalraRa.ReportingCore;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingRuntime
{
  /// <summary>
  /// This class is designed to create modified data source for (HTML_EXT) report,
  /// which can be rendered by previous report engine (dalraRa.ReportingCore.dll).
  /// </summary>
  class CompatibleHtmlExtDataSource : DesktopReportDataSource
  {
    ReportTemplateMetadata templateMeta;

    public CompatibleHtmlExtDataSource(ReportTemplateMetadata templateMeta)
    {
      this.templateMeta = templateMeta;
    }

    public override void Save()
    {
      // The flat table takes the name of the first metadata table, or "table" when the metadata
      // lists none.
      ReportDataTable reportPreviousTable = new ReportDataTable(templateMeta.DataTableInfos.Count > 0 ?
        ((ReportTemplateMetadata.ReportTableInfo)templateMeta.DataTableInfos[0]).Name : "table");

      // Pairs each output column with its source table and column, in the same order the columns
      // are added.
      List<FieldReference> refsList = new List<FieldReference>();

      // add table "headers"
      foreach (ReportDataColumn column in Tables["headers"].Columns)
      {
        refsList.Add(new FieldReference("headers", column.Name));
        reportPreviousTable.Columns.AddNew(column.Name, column.Type);
      }

      // add fields of table "demographics" listed in template metadata
      ReportDataTable dataTable = Tables["demographics"];
      foreach (ReportTemplateMetadata.ReportTableInfo.FieldInfo	field in
        from metadataTable in templateMeta.DataTableInfos.Cast<ReportTemplateMetadata.ReportTableInfo>()
        from field in metadataTable.Fields.Cast<ReportTemplateMetadata.ReportTableInfo.FieldInfo>() select field)
      {
        // Metadata fields with no matching demographics column are skipped.
        ReportDataColumn demogColumn = dataTable.Columns[field.Name];
        if (demogColumn != null)
        {
          reportPreviousTable.Columns.AddNew(demogColumn.Name, demogColumn.Type).Alias = demogColumn.Alias;
          refsList.Add(new FieldReference(demogColumn.Table.Name, demogColumn.Name));
        }
      }

      ReportDataQuery query = new ReportDataQuery();
      query.Table = "headers";
      // Joining demographics lets each record return values from both tables through the stored
      // field references.
      query.Joins.Add(new DataJoin() { Table = "demographics" });

      // fill data table
      foreach (DataRecord headersRecord in QueryData(query))
      {
        ReportDataRow row = reportPreviousTable.NewRow();

        foreach (FieldReference refField in refsList)
        {
          // Output columns are named after their source columns, so each value is stored under the
          // name it had in its source table.
          row.SetValue(refField.Name, headersRecord.GetValue(refField));
        }
        row.Store();
      }

      // remove old tables and add new
      Tables.Remove("headers");
      Tables.Remove("demographics");
      Tables.Add(reportPreviousTable.Name, reportPreviousTable);

      ReportType = templateMeta.TemplateInfo.Type.ToString();
      TemplateName = templateMeta.TemplateName;

      base.Save();
    }
  }
}
