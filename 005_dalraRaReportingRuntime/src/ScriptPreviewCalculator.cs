/*
 * Fills a script table with preview data. Columns are set up and raw values copied the same way
 * ScriptCalculator does it. Calculated fields are not evaluated; each gets a placeholder value
 * chosen by its declared type. Unlike ScriptCalculator, it skips base.Execute and sets no column
 * aliases.
 */
using System;
using System.Collections.Generic;

using dalraRa.Common;
using dalraRa.ReportTemplates;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;
using BACommonInterfacesLib;

namespace dalraRa.ReportingRuntime {
   internal class ScriptPreviewCalculator: ReportCalculator {

      public override void Execute(ReportDataSource reportDataSource) {
         ScriptsMeta script = (ScriptsMeta)Meta;

         ReportDataTable initViewTable = new ReportDataTable(script.Name);
         reportDataSource.Tables.Add(initViewTable.Name, initViewTable);
         
         // Columns come from the first record, so an empty query leaves the added table with no
         // columns and no rows.
         bool isFirstRow = true;
         foreach (DataRecord record in reportDataSource.QueryData(script.Query)) {
            if (isFirstRow) {
               foreach (FieldMeta field in script.RawFields) {
                  DataType type = record.GetColumn(FieldReference.Parse(field.MapTo)).Type; 
                  
                  initViewTable.Columns.AddNew(field.Name, type);
               }
               
               foreach (ScriptField field in script.Fields) {
                  initViewTable.Columns.AddNew(field.Name, field.Type.GetValueOrDefault());
               }
               
               isFirstRow = false;
            } 
            
            // Add data row for the this report table
            ReportDataRow row = initViewTable.NewRow();
            
            // Populate unprocessed fields
            foreach (FieldMeta field in script.RawFields) {
               string fieldName = field.Name;
               row.SetValue(fieldName, record.GetValue(FieldReference.Parse(field.MapTo)));
            }

            // Eval script
            foreach (FieldMeta calculatedField in script.Fields) {
               object value;
               // Single gets BARandom.NextDouble() times 100, Int32 gets BARandom.Next(100), and
               // String gets "Sample". Any other type stores null. A field with no declared type
               // is first turned into default(DataType) by GetValueOrDefault.
               switch (calculatedField.Type.GetValueOrDefault()) {
                  case DataType.Single:
                     value = BARandom.NextDouble() * 100;
                     break;
                  case DataType.Int32:
                     value = BARandom.Next(100);
                     break;
                  case DataType.String:
                     value = "Sample";
                     break;
                  default:
                     value = null;
                     break;
               }
               row.SetValue(calculatedField.Name, value);
            }

            // Save Processed report row
            row.Store();
         }
      }
   }
}
