/*
 * Evaluates the calculated fields of a script template record by record. Execute adds a table
 * named after the script. Raw-field column types come from the first query record, and
 * script-field types come from their declared types. It also collects, once, the raw fields the
 * scripts depend on. For each record it copies the raw values, then loads the used fields and the
 * script summarizations into a new IBADemoCalcSummary4. After setting the active dataset, it reads
 * each calculated field back by name and stores the row.
 */
using System;
using System.Collections.Generic;

using dalraRa.Common;
using dalraRa.ReportTemplates;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

using BACommonInterfacesLib;
using BABusinessObjectsLib;
using BDSLib;

namespace dalraRa.ReportingRuntime {
    // Runs scripts stored in the template but changes BA objects to data/lookup calls.
   internal class ScriptCalculator : ReportCalculator {

      public override void Execute(ReportDataSource reportDataSource) {
         base.Execute(reportDataSource);

         ScriptsMeta script = (ScriptsMeta)Meta;

         // The table is registered before any record is read, so a query with no records leaves an
         // empty table with no columns.
         ReportDataTable initViewTable = new ReportDataTable(script.Name);
         reportDataSource.Tables.Add(initViewTable.Name, initViewTable);
         
         // The set removes duplicates, so a raw field used by several scripts is added to each
         // row's summary only once.
         HashSet<FieldReference> usedFields = new HashSet<FieldReference>();
         bool isFirstRow = true;
         foreach (DataRecord record in reportDataSource.QueryData(script.Query)) {
            // Columns are defined from the first record only, and every later record is assumed to
            // have the same column types.
            if (isFirstRow) {
               foreach (FieldMeta field in script.RawFields) {
                  string fieldName = field.Name;
                  DataType type = record.GetColumn(FieldReference.Parse(field.MapTo)).Type; 
                  
                  initViewTable.Columns.AddNew(fieldName, type);
               }
               
               foreach (ScriptField field in script.Fields) {
                  string fieldName = field.Name;
                  initViewTable.Columns.AddNew(fieldName, field.Type.GetValueOrDefault()).Alias = field.Alias;
                  
                  AddUsedFields(script.Fields, field, usedFields);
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
                     
            // used fields
            IBADemoCalcSummary4 demoSummary = new BADemoCalcSummaryClass();
            
            // Retrieve demogrphic values to apply scripts
            foreach(FieldReference fieldRef in usedFields) {

               // Each used field becomes a SUM summarization named by fieldRef.ToString() and
               // carries this record's value.
               BDSSummarization bdsSum = new BDSSummarizationClass();
               bdsSum.Name = fieldRef.ToString();
               bdsSum.SummaryType = "SUM";


               demoSummary.AddObjectValue(bdsSum, 
                  record.GetValue(fieldRef), 
                  1.0);
            }
            
            
            foreach (ScriptField field in script.Fields) {
               // Script fields are added with a value of 0; their results are read back from the
               // summary object after this.
               BDSVariableSummarization bdsVarSummarization = new BDSVariableSummarization(new BDSSummarizationClass());
               field.ToSummarization(bdsVarSummarization);

               demoSummary.AddValue((BDSSummarization)bdsVarSummarization.Summarization, 0, 1.0);
            }
            
            // The dataset ID is set only when the summary object also implements IBADatasetInfo.
            IBADatasetInfo dsinfoEvalScript = demoSummary as IBADatasetInfo;
            if (dsinfoEvalScript != null)
            dsinfoEvalScript.ActiveDatasetID = DatasetUtilities.CurrentDatasetID;

            // Eval script
            foreach (FieldMeta calculatedField in script.Fields) {
               string fieldName = calculatedField.Name;
               object calculatedValue = ReportFrameworkUtilities.GetSummaryValue(demoSummary, fieldName);
               row.SetValue(fieldName, calculatedValue);
            }

            // Save Processed report row
            row.Store();
         }
      }

        // Determines which raw fields are used in the calculated fields so that they can be fetched and then added to IBADemoCalcSummary object.
      private static void AddUsedFields(FieldCollection fields, ScriptField scriptField, HashSet<FieldReference> usedFields) {
         // Works recursively. A used name that is itself a script field is expanded into that
         // field's own dependencies. Only names not found in the collection are added as raw
         // references. For example, if C uses B and X, and B uses Y, the set gets X and Y. A
         // matching entry that is not a ScriptField makes the cast throw.
         foreach(string usedField in scriptField.UsedFields) {

            FieldMeta subField;
            if (fields.TryGetValue(usedField, out subField)) {
               AddUsedFields(fields, (ScriptField)subField, usedFields);
            } else {
               usedFields.Add(FieldReference.Parse(usedField));
            }
         }
      }

    }
}
