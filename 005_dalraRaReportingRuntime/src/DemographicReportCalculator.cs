/*
 * Runs the full demographic calculation for a trade-area report and stores one output row per
 * boundary. Execute works out which data fields the report and calculated fields need, and sets up
 * the demographic calculation engine. It then picks one of two paths. The standard-geography path
 * sums features by object ID when the boundaries can be matched to standard geography. Otherwise
 * the regular path calculates over each boundary's geometry. Both paths send calculated fields and
 * the optional REGION_ID through the calculation summary, and then AddRow copies values out by
 * name. Execute sets the shared instance fields, so it must run before the other methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using BDSLib;
using BABusinessObjectsLib;

using dalraRa.Common;
using static dalraRa.Common.MetadataValues;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using dalraRa.Shared;

namespace dalraRa.ReportingRuntime
{

    class DemographicReportCalculator : TradeAreaReportCalculator
    {
        /// <summary>
        /// Execute sets the fields below, and the calculation and row methods read them.
        /// </summary>
        DemographicMeta demographic;
        ReportDataTable outputTable;
        /// <summary>
        /// Set only when needDemoCalc is true; otherwise it stays null and is never used.
        /// </summary>
        private IBADemoCalcMethodSelector methodSelector;
        private IPropertySet demoCalcProps;
        /// <summary>
        /// True when a report field or a calculated field asked for REGION_ID, which is filled with
        /// region text rather than data.
        /// </summary>
        private bool needRegionId;
        /// <summary>
        /// Kept in a field because the metadata-based OID callback captures it.
        /// </summary>
        private IFeatureClass boundaries;
        /// <summary>
        /// False when the template has neither report nor calculated fields; rows then get only raw
        /// boundary values and a null summary.
        /// </summary>
        private bool needDemoCalc;

        public override void Execute(ReportDataSource reportDataSource)
        {
            base.Execute(reportDataSource);

            outputTable = CreateOutputTable(reportDataSource);

            if (TrackCancel != null)
            {
                // One progress step per boundary, plus one for the setup step taken before the
                // calculation starts.
                Int32 count = this.EnumerateBoundaries2(false, Enumerable.Empty<String>()).Count() + 1;
                ProgressorUtilities.SetRange(TrackCancel, 0, count);
            }


            this.demographic = (DemographicMeta)Meta;
            IFeatureClass demographicFc = demographic.Data.GetFeatureClass();
            IFeatureClass stdGeoFc = demographicFc;
            this.boundaries = demographic.Boundaries.GetFeatureClass();
            StdGeoLevelsMd stdGeoOfBoundaries = ReportFrameworkUtilities.GetStdGeoMetadata(boundaries);
            Func<IBoundary, IEnumerable<Int32>> getOIDsCallback = null;
            FieldCollection fields = this.demographic.Fields;
            FieldCollection calcFields = this.demographic.CalculatedFields;
            // Collects the data fields the engine must load: each report field's MapTo, plus every
            // field a calculated field uses that is not itself a calculated field.
            HashSet<String> neededFields = new HashSet<String>(fields.Select(f => f.MapTo), StringComparer.Ordinal);
            foreach (CalculatedField cf in this.demographic.CalculatedFields)
            {
                foreach (String usedField in cf.UsedFields)
                {
                    if (!calcFields.Contains(usedField))
                        neededFields.Add(usedField);
                }
            }
            // REGION_ID is removed so the engine is never asked to load it; needRegionId records
            // whether it was requested.
            this.needRegionId = neededFields.Remove("REGION_ID");

            if (demographicFc.FeatureClassIsStandardBDS())
            {
                // With local standard-geography metadata on the boundaries, a standard or
                // compatible feature class holding the needed fields is looked up. If one is
                // found, it is summed by the object IDs that the metadata gives for each boundary.
                if (stdGeoOfBoundaries != null && stdGeoOfBoundaries.IsLocal)
                {
                    IFeatureClass optimizedFC = Utilities.GetStandardBdsOrCompatible(DatasetUtilities.GetBADataQuery(),
                        stdGeoOfBoundaries.DSLayerID, DatasetUtilities.CurrentDatasetID, neededFields);
                    if (optimizedFC != null)
                    {
                        stdGeoFc = optimizedFC;
                        getOIDsCallback =
                            (boundary) => GetOIDsFromMetadata(boundaries, stdGeoFc, boundary);
                    }
                }
                else if (boundaries.FeatureClassIsStandardBDS())
                {
                    stdGeoFc = boundaries;
                    getOIDsCallback = GetOIDsFromFeature;
                }
            }

            needDemoCalc = fields.Count + calcFields.Count > 0;
            if (needDemoCalc)
            {
                IBADemoCalcDataSource ds = new BADemoCalcDataSourceClass();
                ds.Init(DatasetUtilities.CurrentDataset, DatasetUtilities.GetBADataQuery(),
                    FieldNames2Fields(neededFields), stdGeoFc);
                this.methodSelector = new BADemoCalcMethodSelectorClass();
                this.methodSelector.Init((BADemoCalcDataSource)ds, this.TrackCancel);

                IBDSHierarchy hier = (demographicFc.GetBDSReader() as IBDSReader2).Hierarchy;
                DemoCalcSettings dsSettings = new DemoCalcSettings();
                // The calculation settings are built from the hierarchy of the original
                // demographic layer, even when stdGeoFc was swapped above.
                this.demoCalcProps = dsSettings.GetPropertySet(hier);
            }
            BDSSummarizationCollection summs = demographic.Data.GetDesktopReference().Summarizations;
            foreach (FieldMeta fm in fields)
            {
                // REGION_ID is no summarization: AddCalculatedFields adds its text per area.
                if (fm.MapTo == "REGION_ID")
                {
                    outputTable.Columns.AddNew(fm.Name, DataType.String);
                    continue;
                }
                // Every other report field must map to a known summarization; a missing one stops
                // the whole report with a user-facing message instead of producing an empty column.
                IBDSSummarization4 summ = summs.GetSum(fm.MapTo);
                if (summ == null)
                {
                    throw new BAUserInfoException(String.Format("Summarization was not found: {0}",
                        fm.MapTo));
                }
                var newField = outputTable.Columns.AddNew(fm.Name, ReportFrameworkUtilities.GetDataType(summ.Type));
                newField.Alias = summ.Alias;
            }

            foreach (CalculatedField fc in calcFields)
            {
                var newField = outputTable.Columns.AddNew(fc.Name, fc.Type.GetValueOrDefault());
                newField.Alias = fc.Alias;
            }

            // Takes the extra progress step reserved above for setup.
            ProgressorUtilities.DoStep(TrackCancel);

            if (getOIDsCallback == null)
                this.CalculateRegularTA();
            else
                this.CalculateStdGeo(getOIDsCallback, stdGeoFc);
        }

        /// <summary>
        /// For each boundary, the engine picks the best method for its shape and calculates over
        /// the geometry; the region ID is then read from that same geometry.
        /// </summary>
        private void CalculateRegularTA()
        {
            var fieldNames = demographic.RawFields.Select(f => f.MapTo);

            foreach (IBoundary boundary in this.EnumerateBoundaries2(true, fieldNames))
            {
                IBADemoCalcSummary3 calcSummary = null;
                if (this.needDemoCalc)
                {
                    IGeometry boundaryGeom = boundary.Shape;
                    calcSummary = (IBADemoCalcSummary3)this.methodSelector
                        .FindBestMethod(boundaryGeom, this.demoCalcProps)
                        .CalculateGeom(boundaryGeom, true);

                    AddCalculatedFields(calcSummary, () => ReportFrameworkUtilities.GetRegionID(boundaryGeom));
                }

                AddRow(boundary, calcSummary);
                ProgressorUtilities.DoStep(TrackCancel);
            }
        }

        private void CalculateStdGeo(Func<IBoundary, IEnumerable<Int32>> getOIDsCallback, IFeatureClass stdGeoFc)
        {
            // The one ID list is cleared and refilled for each boundary, rather than allocated
            // anew.
            BAEnumIDsClass oids = new BAEnumIDsClass();
            // Null when no demographic calculation is needed; the loop uses it only behind the
            // same needDemoCalc check.
            IBAStdGeoLevelBasedAreasMethod stdGeoMethod = this.needDemoCalc ?
                (IBAStdGeoLevelBasedAreasMethod)this.methodSelector.GetMethod(esriBADemoCalcMethods.esriBADCMStdGeoLevelBasedAreas, true) : null;
            var fieldNames = demographic.RawFields.Select(f => f.MapTo);
            foreach (IBoundary boundary in this.EnumerateBoundaries2(false, fieldNames))
            {
                IBADemoCalcSummary3 calcSummary = null;
                if (this.needDemoCalc)
                {
                    var boundaryOids = getOIDsCallback(boundary);
                    oids.Clear();
                    foreach (Int32 oid in boundaryOids)
                        oids.AddID(oid);

                    calcSummary = (IBADemoCalcSummary3)stdGeoMethod.CalculateByOIDs(oids, stdGeoFc, true);
                    AddCalculatedFields(calcSummary, () => GetRegionIDStdGeo(stdGeoFc, boundaryOids));
                }

                AddRow(boundary, calcSummary);
                ProgressorUtilities.DoStep(TrackCancel);
            }

        }

        /// <summary>
        /// Adds each calculated field to the summary as a summarization, so that AddRow can read
        /// its result by the field's name. A ReadOnlyCalcField converts itself; any other field
        /// fills a new wrapped summarization.
        /// </summary>
        private void AddCalculatedFields(IBADemoCalcSummary3 summary, Func<String> getRegionIdCallback)
        {
            foreach (CalculatedField field in demographic.CalculatedFields)
            {
                IBDSSummarization4 sum;
                if (field is ReadOnlyCalcField)
                    sum = ((ReadOnlyCalcField)field).ToSummarization();
                else
                {
                    BDSVariableSummarization sumVar = new BDSVariableSummarization(new BDSSummarization());
                    field.ToSummarization(sumVar);
                    sum = (IBDSSummarization4)sumVar.Summarization;
                }
                summary.AddValue((BDSSummarization)sum, 0.0, 1.0);
            }

            // The region ID callback runs only here, so its lookup is skipped when no field asks
            // for REGION_ID.
            if (this.needRegionId)
            {
                String regionId = getRegionIdCallback();
                IBDSSummarization sum = new BDSSummarization();
                sum.Name = "REGION_ID";
                sum.Alias = "REGION_ID";
                ((IBADemoCalcSummary4)summary).AddObjectValue((BDSSummarization)sum, regionId, 1.0);
            }
        }

        /// <summary>
        /// Builds one row: raw boundary values first, then report fields read from the summary by
        /// MapTo, then calculated fields read by their own names. It stores the row at the end.
        /// </summary>
        private void AddRow(IBoundary boundary, IBADemoCalcSummary3 summary)
        {
            ReportDataRow row = outputTable.NewRow();
            this.SetRawValues(row, boundary);
            foreach (FieldMeta fm in demographic.Fields)
            {
                Object value = ReportFrameworkUtilities.GetSummaryValue(summary, fm.MapTo);
                row.SetValue(fm.Name, value);
            }

            foreach (FieldMeta cf in demographic.CalculatedFields)
            {
                Object value = ReportFrameworkUtilities.GetSummaryValue(summary, cf.Name);
                row.SetValue(cf.Name, value);
            }

            row.Store();
        }

        /// <summary>
        /// Builds an IFields that sets only each field's name, so the data source is told which
        /// fields to load. The order follows the enumeration order of the names passed in.
        /// </summary>
        internal static IFields FieldNames2Fields(IEnumerable<String> fieldNames)
        {
            IFieldsEdit fields = new FieldsClass();
            foreach (String fieldName in fieldNames)
            {
                IFieldEdit field = new FieldClass();
                field.Name = fieldName;
                fields.AddField(field);
            }
            return fields;
        }
    }
}
