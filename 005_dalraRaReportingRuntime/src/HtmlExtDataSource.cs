/*
 * Builds an empty table layout from template metadata. Each nonstandard-geolevel common-detail
 * table gets its own ReportDataTable. All other table infos share one table, named after the first
 * of them. Every field becomes a column of the mapped data type, carrying the field's alias. For
 * example, infos A (other), B (NSGL detail) and C (other) produce tables A and B, and C's fields
 * become columns of A.
 */
using System;
using System.IO.Compression;

using dalraRa.Common;
using dalraRa.ReportingCoreBase;

using BAInterfaces;

namespace dalraRa.ReportingRuntime {
    internal class HtmlExtDataSource : ReportDataSource {
        public HtmlExtDataSource(ReportTemplateMetadata templateMeta) {
            ReportDataTable reportTable = null;
            foreach (ReportTemplateMetadata.ReportTableInfo item in templateMeta.DataTableInfos) {
                string reportTableName = item.Name;
                ReportDataTable tempTable;

                // only Nonstandard geolevel have local data table; site store table is always 'general' data table
                if (item.Type == esriBAReportTableType.BAReportTableTypeNSGLCommonDetail) {
                    tempTable = new ReportDataTable(reportTableName);
                    Tables.Add(reportTableName, tempTable);
                } else {
                    if (reportTable == null) {
                        reportTable = new ReportDataTable(reportTableName);
                        Tables.Add(reportTableName, reportTable);
                    }
                    tempTable = reportTable;
                }

                foreach (ReportTemplateMetadata.ReportTableInfo.FieldInfo fieldInfo in item.Fields) {
                    tempTable.Columns.AddNew(fieldInfo.Name, ReportFrameworkUtilities.GetDataType(fieldInfo.Type)).Alias = fieldInfo.Alias;
                }
            }
        }

    }
}
