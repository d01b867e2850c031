using System;
using System.Collections.Generic;
using System.Globalization;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using BDSLib;

using dalraRa.Common;
using dalraRa.ReportingRuntime.Properties;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using dalraRa.Shared;


namespace dalraRa.ReportingRuntime
{
    class DemographicPreviewCalculator : TradeAreaPreviewCalculator
    {
        /// <summary>
        /// Returns the summarization's PreviewValue parsed as an invariant-culture float. A null
        /// summarization or unparsable text falls back to a random number scaled by 100, so every
        /// field still gets a number.
        /// </summary>
        public static Double GetPreviewValue(IBDSVariable summarization)
        {
            if (summarization != null)
            {
                Double value;
                if (Double.TryParse(summarization.PreviewValue, NumberStyles.Float, 
                    NumberFormatInfo.InvariantInfo, out value))
                {
                    return value;
                }
            }

            // Reached both for a null summarization and for a PreviewValue that does not parse,
            // such as an empty string.
            return 100 * BARandom.NextDouble();
        }

        public override void Execute(ReportDataSource reportDataSource)
        {
            // Must run first: the loop below only walks rows that outputTable already holds, and
            // this method adds none.
            base.Execute(reportDataSource);
            
            DemographicMeta demo = (DemographicMeta)Meta;
            ReportDataTable outputTable = reportDataSource.Tables[demo.Name];
            BDSSummarizationCollection summs = demo.Data.GetSummarizations();

            // Ordinal comparison, so field names that differ only in case are recorded separately.
            HashSet<String> standardFields = new HashSet<String>(StringComparer.Ordinal);
            foreach (FieldMeta field in demo.Fields)
            {
                String name = field.Name;
                String summName = field.MapTo;
                IBDSSummarization4 summ = summs.GetSum(summName);
                // Unlike the report calculator, a missing summarization is not checked here;
                // REGION_ID, which is no summarization, holds text.
                outputTable.Columns.AddNew(name, summName == "REGION_ID" ? DataType.String : ReportFrameworkUtilities.GetDataType(summ.Type));

                this.AddUsedStandardField(summName, summs, standardFields);
            }

            foreach (CalculatedField field in demo.CalculatedFields)
            {
                String name = field.Name;
                outputTable.Columns.AddNew(name, field.Type.GetValueOrDefault());

                // Each top-level calculated field starts with a fresh visited set, so its
                // dependencies are walked independently of the others.
                this.AddUsedCalculatedField(field, summs, demo.CalculatedFields, standardFields, new HashSet<String>());
            }
            
            for (Int32 rowIndex = 0; rowIndex < outputTable.Rows.Count; rowIndex++)
            {
                ReportDataRow row = outputTable.Rows[rowIndex];

                foreach (FieldMeta field in demo.Fields)
                {
                    String name = field.Name;
                    String mapTo = field.MapTo;
                    // Scaling by the 1-based row position makes rows differ. For example, a
                    // preview value of 12.5 gives 12.5 in row 0 and 37.5 in row 2.
                    Object data = GetPreviewValue(summs[mapTo]) * (rowIndex + 1);
                    row.SetValue(name, data);
                }

                foreach (FieldMeta cf in demo.CalculatedFields)
                {
                    Object data;
                    switch (cf.Type.GetValueOrDefault())
                    {
                        case DataType.Double:
                            data = 100 * BARandom.NextDouble();
                            break;
                        case DataType.Int32:
                            data = (Int32)(100 * BARandom.NextDouble());
                            break;
                        case DataType.String:
                            data = "";
                            break;
                        // Here continue moves on to the next calculated field, so a field of any
                        // other type gets no value set.
                        default:
                            continue;
                    }
                    row.SetValue(cf.Name, data);

                }
            }
        }
        
        /// <summary>
        /// Walks a calculated field's used fields. Names that are calculated fields recurse into
        /// their own used fields, and all other names are recorded as standard fields. addedCalcs
        /// holds the calculated fields already visited, so a cycle among calculated fields ends
        /// instead of recursing forever.
        /// </summary>
        private void AddUsedCalculatedField(CalculatedField field, BDSSummarizationCollection summs,
            FieldCollection calcs, HashSet<String> standardFields, HashSet<String> addedCalcs)
        {
            foreach (String usedField in field.UsedFields)
            {
                FieldMeta calc;
                if (calcs.TryGetValue(usedField, out calc))
                {
                    if (addedCalcs.Add(usedField))
                        this.AddUsedCalculatedField((CalculatedField)calc, summs, calcs, standardFields, addedCalcs);
                }
                else
                    this.AddUsedStandardField(usedField, summs, standardFields);
            }
        }

        /// <summary>
        /// Records the name even when no summarization matches it. It then recurses into the fields
        /// that a matching summarization lists as used.
        /// </summary>
        private void AddUsedStandardField(String summName, BDSSummarizationCollection summs, HashSet<String> standardFields)
        {
            standardFields.Add(summName);
            IBDSVariable summ = summs[summName];
            if (summ == null)
                return;
            
            foreach (String usedField in summ.UsedFields.SplitUsedFields())
                AddUsedStandardField(usedField, summs, standardFields);
        }
    }
}
