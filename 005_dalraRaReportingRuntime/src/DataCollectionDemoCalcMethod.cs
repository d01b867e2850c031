/*
 * Computes demographic values for data collection variables by delegating to the demographic
 * calculators that back them. The constructor groups the requested variables by data collection
 * and maps each variable to the calculator field it names. It builds one DataCollectionCalcInfo
 * per demographic calculator, and also collects calculated fields, and the standard fields they
 * reach, recursively. CalculateGeoms runs every calc info over all geometries and merges the
 * values into one summary per geometry. ExecuteDemoCalc chooses between an OID-based standard
 * geography calculation and a geometry-based method, then adds calculated fields and an optional
 * REGION_ID before reading each variable. Each calc info caches its prepared data source per
 * boundary feature class until CleanUpCachedData clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Data.Common;
using System.Data;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Shared;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using BABusinessObjectsLib;
using BDSLib;
using dalraRa.ReportTemplates;
using ESRI.ArcGIS.Carto;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Dynamic;
using Geometry = ESRI.ArcGIS.Geometry;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Lets data collection variables be used wherever an IBADemoCalcMethodGE is expected;
    /// MaxFeaturesCount and Type return fixed values.
    /// </summary>
    public class DataCollectionDemoCalcMethod: IBADemoCalcMethodGE
    {
        /// <summary>
        /// Data collection name to one calc info per demographic calculator supplying any of its
        /// variables; filled only by the constructor.
        /// </summary>
        Dictionary<string, List<DataCollectionCalcInfo>> m_dc2CalcInfo = new Dictionary<string, List<DataCollectionCalcInfo>>();
        /// <summary>
        /// Variable name to the plain or calculated field it resolves to; when several calculators
        /// contain the field, the last one searched wins.
        /// </summary>
        Dictionary<string, FieldMeta> m_varName2Field = new Dictionary<string,FieldMeta>();
        /// <summary>
        /// Calculated fields reached through other calculated fields; they are added to every
        /// summary, and one reached by several paths is listed more than once.
        /// </summary>
        List<CalculatedField> m_usedCalcFields = new List<CalculatedField>();
        public DataCollectionDemoCalcMethod(IEnumerable<Variable> dcVariables)
        {
            // Groups variable names by collection, e.g. A and B from collection X and C from Y
            // give X:[A,B] and Y:[C].
            var dcName2UsedVars = from var in dcVariables
                                  group var.Name by var.DataCollection into g
                                  select new { DataCollectionName = g.Key, Variables = g.ToArray() };
            // One list is shared by all collections and calc infos, so fields added while
            // processing a later collection are also seen by earlier calc infos when they prepare
            // their data source.
            var stdUsedFieldsOfCalcFields = new List<string>();
            foreach(var dcVars in dcName2UsedVars)
            {
                var meta = Common.DataCollectionHelper.GetDataCollection(dcVars.DataCollectionName, null);
                Dictionary<DemographicMeta, List<string>> demo2VarNames = new Dictionary<DemographicMeta, List<string>>();
                foreach(var varName in dcVars.Variables)
                {
                    string dcFieldName = dalraRa.Common.DataCollectionHelper.GetDataCollectionFieldName(varName);
                    // Every demographic calculator of the collection is searched, so a variable
                    // found in two calculators is listed under both.
                    foreach (var demographic in meta.Calculators.OfType<DemographicMeta>())
                    {
                        var democalcField = FindDemocalcField(demographic, dcFieldName);
                        if(democalcField != null)
                        {
                            // at this point, it is a one to many relation-ship. Because DataCollections are specific to DBFDataSources. And each DataCollection has
                            // one entry for each of the provided formats. So there are several DataCollection-Variables that map up to one demographic calculator.
                            m_varName2Field[varName] = democalcField;
                            List<string> varnames = null;
                            if(!demo2VarNames.TryGetValue(demographic, out varnames))
                            {
                                varnames = new List<string>();
                                demo2VarNames[demographic] = varnames;
                            }
                            varnames.Add(varName);
                            // Looks up the variable's data collection entry so that the
                            // dependencies of a calculated field can be gathered.
                            var dcField = Common.DataCollectionHelper.FindDataCollectionField(varName);
                            ProcessCalculatedUsedFields(dcField, stdUsedFieldsOfCalcFields);
                        }
                    }
                }
                // The lambda resolves names through m_varName2Field when called, not through a
                // copy made here.
                m_dc2CalcInfo.Add(dcVars.DataCollectionName, demo2VarNames.Select(kvp => new DataCollectionCalcInfo(kvp.Key, kvp.Value, stdUsedFieldsOfCalcFields,
                    varName => m_varName2Field[varName])).ToList());
            }
        }
        /// <summary>
        /// Walks a calculated field's UsedFields depth first: dependencies that are calculated
        /// fields go to m_usedCalcFields and are walked in turn, while the rest go to the output
        /// list as standard fields. A missing or non-calculated entry adds nothing.
        /// </summary>
        void ProcessCalculatedUsedFields(Nullable<Common.DataCollectionHelper.DCVariableInfo> dcField, List<string> outStdUsedFieldsOfCalcFields)
        {
            if (!dcField.HasValue)
                return;
            var calcField = dcField.Value.CalculatorField as CalculatedField;

            if (calcField == null)
                return;
            foreach ( var usedField in calcField.UsedFields)
            {
                // we need to pass the model so that the method knows where to search the variable first.
                // In the past it was always the demographic calculator itself. But the calculatedfield could itself use 
                // calculators that are not base variables. On the other hand because we "upgrade" bare column drive calculatef fields with
                // the default model that means we have to specify the default model. In case of the "source model" being failsafe
                // fields may be null, we need to make a distinction between cirlic calculated fields and empty (=error) references. So prepend the dc name
                // because we are sure that it is not empty.
                var usedDCField = Common.DataCollectionHelper.FindDataCollectionField(usedField + (usedField.IndexOf(".") < 0 ? "." + dcField.Value.DataCollectionName : ""));
                // Dependencies that cannot be found are skipped, not treated as standard fields.
                if (!usedDCField.HasValue)
                    continue;
                var usedCalcField = usedDCField.Value.CalculatorField as CalculatedField;
                if (usedDCField.HasValue && usedCalcField != null)
                {
                    m_usedCalcFields.Add(usedCalcField);
                    ProcessCalculatedUsedFields(usedDCField, outStdUsedFieldsOfCalcFields);
                }
                else
                {
                    // Plain dependencies are stored under their original name, without the
                    // appended collection name.
                    outStdUsedFieldsOfCalcFields.Add(usedField);
                }
            }
        }

        /// <summary>
        /// Plain fields are searched before calculated fields, so a name present in both resolves
        /// to the plain field; null means the calculator has neither.
        /// </summary>
        FieldMeta FindDemocalcField(DemographicMeta demographic, string dcFieldName)
        {
            var index = demographic.Fields.IndexOf(dcFieldName);
            if(index >= 0)
            {
                return demographic.Fields[index];
            }
            index = demographic.CalculatedFields.IndexOf(dcFieldName);
            if(index >= 0)
            {
                return demographic.CalculatedFields[index];
            }
            return null;
        }

        /// <summary>
        /// The first feature's table is taken as the boundary class for all features, so an empty
        /// array makes First() throw. When that class has standard geography metadata, each
        /// geometry is paired with its own feature's OID.
        /// </summary>
        public IBADemoCalcSummary[] CalculateFeatures(IFeature[] features, bool recycling, bool useCheapRequest)
        {
            // Obsolete interface method but we keep it around until have retired all legacy code
            var boundaries = features.First().Table as IFeatureClass;
            int[][] geomIndexToBoundaryOIDsIfStdGeo = Utilities.GetStdGeoMetadata(boundaries) != null ? features.Select(f => new int[]{f.OID}).ToArray() : null;
            return CalculateGeoms(features.Select(f => f.Shape).ToArray(), recycling, useCheapRequest, boundaries, geomIndexToBoundaryOIDsIfStdGeo);
        }

        /// <summary>
        /// With no boundary class or OID map, a standard geography data source makes
        /// ExecuteDemoCalc throw ArgumentNullException.
        /// </summary>
        public IBADemoCalcSummary[] CalculateGeoms(Geometry.IGeometry[] geoms, bool recycling, bool useCheapRequest)
        {
            return CalculateGeoms(geoms, recycling, useCheapRequest, null, null);
        }

        public IBADemoCalcSummary[] CalculateGeoms(Geometry.IGeometry[] geoms, bool recycling, bool useCheapRequest, IFeatureClass boundaryFC = null, int[][] geomIndexToBoundaryOIDsIfStdGeo = null)
        {
            // Each slot is created by the first calc info and extended by later ones; with no data
            // collections every slot stays null.
            var result = new IBADemoCalcSummary[geoms.Length];
            foreach(var kvp in m_dc2CalcInfo)
            {
                var dcName = kvp.Key;
                var calcInfos = kvp.Value;
                var dc = Common.DataCollectionHelper.GetDataCollection(dcName, null);
                foreach (var calcInfo in calcInfos)
                {
                    var executionResult = ExecuteDemoCalc(calcInfo, geoms, boundaryFC, geomIndexToBoundaryOIDsIfStdGeo);
                    for (int i = 0; i < result.Length; i++)
                    {
                        var calcSummary = executionResult[i];
                        var mergedSummary = (SimpleDemoCalcSummary)result[i];
                        if (mergedSummary == null)
                        {
                            // The merged summary keeps the aggregation method of the first calc
                            // info's result for that geometry; later calc infos do not change it.
                            mergedSummary = new SimpleDemoCalcSummary(10);
                            result[i] = mergedSummary;
                            mergedSummary.AggregationMethod = calcSummary.AggregationMethod;
                        }
                        foreach (var varName in calcInfo.VarNames)
                        {
                            // A variable listed in several calc infos ends up with the value from
                            // the last one.
                            mergedSummary.Values[varName] = calcSummary.Values[varName];
                        }
                    }
                }
            }
            return result;
        }

        SimpleDemoCalcSummary[] ExecuteDemoCalc(DataCollectionCalcInfo calcInfo, ESRI.ArcGIS.Geometry.IGeometry[] geoms, IFeatureClass boundaryFC, int[][] geomIndexToBoundaryOIDsIfStdGeo)
        {
            // Prepared once per boundary feature class and reused across calls until the cache is
            // cleared.
            var dsInfo = calcInfo.GetDataSourceInfo(boundaryFC);
            string regionIDField = "REGION_ID";
            // REGION_ID is not a data field. Taking it out of the requested set keeps it away from
            // the calculation, and it is added to the summary separately below. Because dsInfo is
            // cached and this removal changes it, the request is remembered on calcInfo for later
            // calls.
            bool isRegionIDRequested = dsInfo.standardFields.Remove(regionIDField) || calcInfo.IsRegionIDRequested;
            calcInfo.IsRegionIDRequested = isRegionIDRequested;
            var varNames = calcInfo.VarNames;
            var summaries = new SimpleDemoCalcSummary[geoms.Length];
            for (int i = 0; i < geoms.Length; i++)
            {
                IBADemoCalcSummary3 summary = null;
                
                var geom = geoms[i];
                string regionIDValue = null;
                // Standard geography areas are calculated from boundary OIDs through the boundary
                // metadata rather than from shapes.
                if (dsInfo.isStdGeoLevelArea)
                {
                    if (geomIndexToBoundaryOIDsIfStdGeo == null)
                        throw new ArgumentNullException("geomIndexToBoundaryOIDsIfStdGeo");
                    int[] oids = geomIndexToBoundaryOIDsIfStdGeo[i];
                    if(oids == null)
                        throw new ArgumentException("geomIndexToBoundaryOIDsIfStdGeo");
                    HashSet<int> troublemakers = new HashSet<int>();
                    // baEnumIDs belongs to the cached data source, so it is cleared for each
                    // geometry to keep the previous geometry's IDs out.
                    dsInfo.baEnumIDs.Clear();
                    // One OID is initialised directly and kept as is; several are treated as
                    // compound OIDs and expanded. E.g. [7, 9] expanding to {3,4} and {4,5} calls
                    // AddID for 3, 4, 4 and 5, and troublemakers ends up as {3,4,5}.
                    if(oids.Length == 1)
                    {
                        dsInfo.baEnumIDs.InitFromMetadata((boundaryFC as IMetadata), oids[0], dsInfo.stdGeoFC);
                        troublemakers.Add(oids[0]);
                    }
                    else
                    {
                        foreach (var compoundOID in oids)
                        {
                            foreach (var singleOID in GetSingleOIDsFromMetadata(compoundOID, boundaryFC, dsInfo.stdGeoFC))
                            {
                                dsInfo.baEnumIDs.AddID(singleOID);
                                troublemakers.Add(singleOID);
                            }
                        }
                    }
                    summary = (IBADemoCalcSummary3)dsInfo.baStdGeoMethod.CalculateByOIDs((IEnumIDs)dsInfo.baEnumIDs, dsInfo.stdGeoFC, true);
                    // If the region ID cannot be found, an empty string is stored instead of null.
                    if (isRegionIDRequested && !ReportFrameworkUtilities.GetRegionID(dsInfo.stdGeoFC, troublemakers, out regionIDValue))
                        regionIDValue = "";
                }
                else
                {
                    // Other data sources pick the best calculation method for each geometry from
                    // the prepared properties.
                    BABusinessObjectsLib.IBADemoCalcMethod method = dsInfo.methodSelector.FindBestMethod(geom, dsInfo.demoCalcProps);
                    summary = (IBADemoCalcSummary3)method.CalculateGeom(geom, true);
                    if (isRegionIDRequested)
                    {
                        regionIDValue = ReportFrameworkUtilities.GetRegionID(geom);
                    }
                }
                // Dependency calculated fields are added to the summary before the requested
                // calculated variables.
                foreach (var calcField in m_usedCalcFields)
                {
                    AddCalculatedField(summary, calcField);
                }
                AddCalculatedFields(summary, varNames);
                if (isRegionIDRequested)
                {
                    // REGION_ID is attached as an object value, named and aliased REGION_ID,
                    // holding the value found above.
                    var regionIDSummarization = new BDSLib.BDSSummarizationClass();
                    regionIDSummarization.Name = regionIDField;
                    regionIDSummarization.Alias = regionIDField;
                    ((IBADemoCalcSummary4)summary).AddObjectValue(regionIDSummarization, regionIDValue, 1);
                }
                var result = new SimpleDemoCalcSummary(varNames.Count);
                // An aggregation method is copied only when the summary supports
                // IBADemoCalcSummary7; otherwise the result keeps its default.
                var aggregatingSummary = summary as IBADemoCalcSummary7;
                if (aggregatingSummary != null)
                {
                    result.AggregationMethod = aggregatingSummary.AggregationMethod;
                }
                summaries[i] = result;
                foreach (var varName in varNames)
                {
                    object resultValue = null;
                    var field = m_varName2Field[varName];
                    // Calculated fields are read by their own name, plain fields by the name they
                    // map to in the data source.
                    if (field is CalculatedField)
                    {
                        resultValue = ReportFrameworkUtilities.GetSummaryValue(summary, field.Name);
                    }
                    else
                    {
                        resultValue = ReportFrameworkUtilities.GetSummaryValue(summary, field.MapTo);
                    }
                    result.Values[varName] = resultValue;
                }
            }

            return summaries;
        }

        /// <summary>
        /// Expands one compound boundary OID into distinct single OIDs; Next returns a negative
        /// value when the enumeration ends, and the set removes repeats within this one expansion.
        /// </summary>
        public static IEnumerable<int> GetSingleOIDsFromMetadata(int compoundOID, IFeatureClass boundaryFC, IFeatureClass stdGeoFC)
        {
            var singleOIDs = new HashSet<int>();
            var enumIDs = new BAEnumIDsClass();
            enumIDs.InitFromMetadata((IMetadata)boundaryFC, compoundOID, stdGeoFC);
            enumIDs.Reset();
            int oid;
            while ((oid = enumIDs.Next()) >= 0)
            {
                singleOIDs.Add(oid);
            }
            return singleOIDs;
        }

        /// <summary>
        /// When this method is called the regular calculations are already completed. However because they are looked 
        /// up as base variables we need to add the calculated variables with a subsequent call.
        /// </summary>
        /// <param name="summary"></param>
        /// <param name="varNames"></param>
        void AddCalculatedFields(IBADemoCalcSummary3 summary, List<string> varNames)
        {
            // Only requested variables that resolve to calculated fields are added here; plain
            // ones are already in the summary.
            foreach (var calcField in varNames.Where(name => m_varName2Field[name] is CalculatedField).Select(name => m_varName2Field[name] as CalculatedField))
            {
                AddCalculatedField(summary, calcField);
            }
        }

        /// <summary>
        /// Read-only calculated fields convert themselves directly; the others fill a new BDS
        /// summarization through a wrapper, and the result is added to the summary.
        /// </summary>
        void AddCalculatedField(IBADemoCalcSummary3 summary, CalculatedField scriptField)
        {
            BDSLib.IBDSSummarization4 sum;
            if (scriptField is ReadOnlyCalcField)
            {
                sum = (scriptField as ReadOnlyCalcField).ToSummarization();
            }
            else
            {
                var bdsVariable = new BDSVariableSummarization(new BDSSummarizationClass());
                scriptField.ToSummarization(bdsVariable);
                sum = (IBDSSummarization4)bdsVariable.Summarization;
            }
            summary.AddValue((BDSSummarization)sum, 0, 1);
        }

        /// <summary>
        /// Builds an IFields of name-only fields in the given order, with no type or length set.
        /// </summary>
        internal static IFields FieldNames2Fields(IEnumerable<string> fieldNames)
        {
            IFieldsEdit fields = new FieldsClass();
            foreach (var fieldName in fieldNames)
            {
                IFieldEdit field = new FieldClass();
                field.Name = fieldName;
                fields.AddField(field);
            }
            return fields;
        }

        public int MaxFeaturesCount
        {
            get { return 32767; }
        }

        public ITrackCancel TrackCancel
        {
            // A cancel tracker can be assigned but is not kept.
            set { }
        }

        public esriBADemoCalcMethods Type
        {
            get { return esriBADemoCalcMethods.esriBADmecFileGDB; }
        }

        /// <summary>
        /// Drops every calc info's cached data source, so the next calculation prepares it again.
        /// </summary>
        public void CleanUpCachedData()
        {
            foreach (var calcHolders in m_dc2CalcInfo.Values)
            {
                foreach (var holder in calcHolders)
                {
                    holder.CleanUpCachedData();
                }
            }
        }
    }

    /// <summary>
    /// One demographic calculator with the variables it answers for, plus a lazily built data
    /// source cached per boundary feature class.
    /// </summary>
    class DataCollectionCalcInfo
    {
        /// <summary>
        /// Resolves variable names through the owning method's shared map.
        /// </summary>
        Func<string, FieldMeta> m_varNameToField;
        /// <summary>
        /// Shared with the owning method and the other calc infos, so it may grow after
        /// construction.
        /// </summary>
        List<string> m_stdUsedFieldsOfCalcFields;

        internal DemographicMeta DemographicMeta { get; private set; }
        internal List<string> VarNames { get; private set; }
        /// <summary>
        /// Set once REGION_ID has been removed from the cached field set, so later calls still know
        /// it was requested.
        /// </summary>
        internal bool IsRegionIDRequested { get; set; }

        /// <summary>
        /// int.MaxValue marks that nothing is cached; a null boundary class is keyed as
        /// int.MinValue, so it never matches the empty marker.
        /// </summary>
        int idOfBoundaryFCOfCachedDataSource = int.MaxValue;

        internal DataCollectionCalcInfo(DemographicMeta demographicMeta, List<string> varNames, List<string> stdUsedFieldsOfCalcFields, Func<string, FieldMeta> varNameToField)
        {
            this.DemographicMeta = demographicMeta;
            this.VarNames = varNames;
            m_varNameToField = varNameToField;
            m_stdUsedFieldsOfCalcFields = stdUsedFieldsOfCalcFields;
        }

        internal void CleanUpCachedData()
        {
            cachedDataSource = null;
            idOfBoundaryFCOfCachedDataSource = int.MaxValue;
        }

        DataSourceInfo cachedDataSource = null;

        internal DataSourceInfo GetDataSourceInfo(IFeatureClass boundaryFC)
        {
            // E.g. calls with class IDs 5, 5 and then 8 prepare the data source, reuse it, and
            // prepare it again.
            int idOfBoundaryFC = boundaryFC != null ? boundaryFC.FeatureClassID : int.MinValue;
            if(cachedDataSource == null || idOfBoundaryFCOfCachedDataSource != idOfBoundaryFC)
            {
                var standardFields = new HashSet<string>();
                var calcFields = DemographicMeta.CalculatedFields;
                var dataReference = DemographicMeta.Data;
                IFeatureClass databaseFC = null;
                // With no data reference, or one with empty text, the default from
                // DesktopBdsService is used.
                if (dataReference == null || string.IsNullOrEmpty(dataReference.Text))
                {
                    databaseFC = new DesktopBdsService().GetDefaultBds(null).Result.GetFeatureClass();
                }
                else
                {
                    databaseFC = dataReference.GetFeatureClass();
                }
                string datasetID, layerID;
                DesktopBdsReference.GetDatasetIdAndLayerID(dataReference != null ? dataReference.Text : String.Empty, out datasetID, out layerID);
                List<string> usedCalcFieldNames = new List<string>();
                foreach (var varName in VarNames)
                {
                    var field = m_varNameToField(varName);
                    // A calculated variable requests only those dependencies that are not
                    // calculated fields of this calculator; a plain variable requests its mapped
                    // name, or its own name when none is mapped.
                    if (field is CalculatedField)
                    {
                        foreach (var usedField in (field as CalculatedField).UsedFields)
                        {
                            if (!calcFields.Contains(usedField))
                                standardFields.Add(usedField);
                        }
                    }
                    else
                    {
                        standardFields.Add(field.MapTo ?? field.Name);
                    }
                }
                // Adds the standard fields reached through nested calculated fields, as gathered
                // by the owning method.
                standardFields.UnionWith(m_stdUsedFieldsOfCalcFields);
                // The set has already removed duplicate names before the list is handed to
                // Prepare.
                cachedDataSource = DataSourceInfo.Prepare(databaseFC, boundaryFC, standardFields.ToList(), null);
                idOfBoundaryFCOfCachedDataSource = idOfBoundaryFC;
            }
            return cachedDataSource;
        }
    }
}
