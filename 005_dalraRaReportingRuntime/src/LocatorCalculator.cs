/*
 * Configures a locator analysis that relates store features to point features, then maps the
 * analysis output fields back to report field names. CreateFunction turns the LocatorMeta into a
 * LocatorAnalysisClass: store layer and fields, store and point filters, distance method, and the
 * point fields to copy. GetOutputFields reads the analysis field-name maps and yields pairs of
 * report name and output field. OnExecuted writes the distance caption and layer titles onto the
 * meta, using the units CreateFunction stored in distanceUnits.
 */
using System.Collections.Generic;
using System.Linq;
using BABusinessObjectsLib;
using BACommonInterfacesLib;
using dalraRa.Common;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.ReportingRuntime
{
    class LocatorCalculator : AnalysisBasedCalculator
    {
        /// <summary>
        /// Set in CreateFunction and read in OnExecuted. It stays the default units unless a Distance
        /// points filter gives its own.
        /// </summary>
        int distanceUnits;

        protected override IBABusinessObject CreateFunction()
        {
            var meta = (LocatorMeta) Meta;
            var function = new LocatorAnalysisClass();
            function.StoreLayer = meta.Stores.GetFeatureLayer();
            var storeFields = meta.StoreFields;
            // The first store field is the store ID and also the name field. With no store fields,
            // a dummy ID field of the store layer is used.
            function.StoreIDField = storeFields.Count > 0 ? storeFields[0].MapTo : GetDummyIdField(meta.Stores);
            function.StoreNameField = function.StoreIDField;
            if (storeFields.Count > 1)
                function.AdditionalStoreFields = storeFields.Skip(1).Select(flds => flds.MapTo).Where(s => !string.IsNullOrEmpty(s)).ToArray();

            var storesFilter = meta.StoresFilter;
            if (storesFilter != null)
            {
                switch (storesFilter.Type)
                {
                    case LocatorStoresFilterType.ById:
                    // Both filter kinds hand their value to SingleStoreID unchanged.
                    case LocatorStoresFilterType.ByName:
                        function.SingleStoreID = storesFilter.Value;
                        break;
                    case LocatorStoresFilterType.Selected:
                        // Only selected stores take part in the analysis.
                        function.UseSelectedFeaturesOnly = true;
                        break;
                }
            }

            function.Businesses = meta.Points.GetFeatureLayer();

            var pointsFilter = meta.PointsFilter;
            // Default units apply unless a Distance filter overrides them below.
            distanceUnits = (int) WizardUtilities.GetDefaultUnits();
            if (pointsFilter != null)
            {
                switch (pointsFilter.Type)
                {
                    case LocatorPointsFilterType.Distance:
                        function.BusinessesLimitMethod = esriLimitBusinessesMethod.esriLBLimitNearest;
                        function.NearestDistance = pointsFilter.Value;
                        distanceUnits = (int) pointsFilter.Units;
                        function.NearestDistanceUnits = distanceUnits;
                        break;
                    case LocatorPointsFilterType.Count:
                        function.BusinessesLimitMethod = esriLimitBusinessesMethod.esriLBLimitClosest;
                        // The cast truncates, so a value of 3.7 asks for the 3 closest points.
                        function.ClosestBusinessesCount = (int) pointsFilter.Value;
                        break;
                    case LocatorPointsFilterType.Selected:
                        function.BusinessesLimitMethod = esriLimitBusinessesMethod.esriLBLimitSelectedOnly;
                        break;
                }
                // The where clause and the boundary filter apply whatever the filter type; only a
                // blank clause is skipped.
                var filter = pointsFilter.WhereClause;
                if(!string.IsNullOrWhiteSpace(filter))
                    function.WhereClause = filter;

                if (pointsFilter.Boundaries != null)
                {
                    // With boundaries, points are limited to that feature class, and areas are
                    // united by the given store ID field.
                    function.AreaFilter = meta.PointsFilter.Boundaries.GetFeatureClass();
                    function.UnionByFieldName = pointsFilter.BoundariesStoreIdField;
                }
            }

            var calcType = meta.DistanceCalcType;
            function.CalculationMethod = (int)calcType;

            // Every method except straight-line distance needs the network set up.
            if (calcType != DistanceCalcType.dctCrowFlies)
                Utilities.InitNetwork(function);

            var fields = new FieldsClass();
            var pointFeatClass = meta.Points.GetFeatureClass();
            // Only point fields whose MapTo names an existing field of the point feature class are
            // copied, as clones. The rest are skipped without error.
            foreach (var field in meta.PointFields)
            {
                var sourceField = field.MapTo;
                if (string.IsNullOrEmpty(sourceField))
                    continue;
                var idx = pointFeatClass.FindField(sourceField);
                if (idx < 0)
                    continue;
                IField ifield = pointFeatClass.Fields.get_Field(idx);
                fields.AddField(ifield.Clone());
            }
            function.TableFields = fields;

            // Set even without a points filter, in which case the default units apply.
            function.DistanceUnit = distanceUnits;
            function.AddDistanceBack = false;

            return function;
        }

        /// <summary>
        /// Turns the parallel arrays of names for one index type into a case-insensitive
        /// dictionary. Entry i of so maps to entry i of sm, and a repeated name keeps its later
        /// value.
        /// </summary>
        private IDictionary<string, string> GetFieldMap(ILocatorAnalysisParameters2 locatorParams, esriBALocatorAnalysisIndexes type)
        {
            string[] so, sm;
            locatorParams.GetFieldsNamesMap(out so, out sm, type);
            var fieldDictionary = new Dictionary<string,string>(so.Length, System.StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < so.Length; i++)
            {
                fieldDictionary[so[i]] = sm[i];
            }
            return fieldDictionary;
        }
        /// <summary>
        /// A lazy iterator: the first store field maps to ID, then other store fields, point
        /// fields, and finally Distance and Direction fields. Lookups by indexer in otherFieldsMap
        /// throw KeyNotFoundException if the analysis did not report that key.
        /// </summary>
        protected override IEnumerable<FieldMap> GetOutputFields(IBABusinessObject function)
        {
            var meta = (LocatorMeta) Meta;
            var calculator = (ILocatorAnalysisParameters2) function;

            var otherFieldsMap = GetFieldMap(calculator, esriBALocatorAnalysisIndexes.eLATOtherFieldsIndex);
            var storeFieldsMap = GetFieldMap(calculator, esriBALocatorAnalysisIndexes.eLATStoreFieldsIndex);
            var pointFieldsMap = GetFieldMap(calculator, esriBALocatorAnalysisIndexes.eLATPointFieldsIndex);

            var coll = meta.StoreFields;
            if (coll.Count > 0)
            {
                yield return new FieldMap(coll[0].Name, otherFieldsMap["ID"]);
            }
            if (coll.Count > 1)
            {
                foreach (var storeField in coll.Skip(1))
                {
                    string outputfld;
                    // A null MapTo looks up the empty string, so unmapped fields yield nothing.
                    if (storeFieldsMap.TryGetValue(storeField.MapTo ?? "", out outputfld))
                        yield return new FieldMap(storeField.Name, outputfld);
                }
            }

            foreach (var pointField in meta.PointFields)
            {
                string outputfld;
                if (pointFieldsMap.TryGetValue(pointField.MapTo ?? "", out outputfld))
                    yield return new FieldMap(pointField.Name, outputfld);
            }

            foreach (var fldMeta in meta.Fields)
            {
                if (fldMeta is Distance)
                {
                    var fMap = new FieldMap {Name = fldMeta.Name};
                    // Travel time maps to TIME; every other method maps to DISTANCE.
                    if (meta.DistanceCalcType == DistanceCalcType.dctTravelTime)
                    {
                        fMap.MapTo = otherFieldsMap["TIME"];
                    }
                    else
                    {
                        fMap.MapTo = otherFieldsMap["DISTANCE"];
                    }
                    yield return fMap;
                }
                else if (fldMeta is Direction)
                {
                    yield return new FieldMap(fldMeta.Name, otherFieldsMap["DIRECTION"]);
                }
            }
        }

        protected override void OnExecuted(IBABusinessObject function)
        {
            var meta = (LocatorMeta)Meta;
            // The caption uses the units chosen in CreateFunction, which are the defaults if no
            // Distance filter was given.
            meta.DistanceAlias = LocatorUtilities.GetDistanceUnitsStringForLocatorReport(meta.DistanceCalcType, (esriUnits)distanceUnits);
            meta.StoresTitle = string.Format(RMW.GetStr("IDS_STORE_LAYER_HEADER", this), meta.Stores.GetName());
            meta.PointsTitle = string.Format(RMW.GetStr("IDS_POINT_LAYER_HEADER", this), meta.Points.GetName());
        }
    }
}
