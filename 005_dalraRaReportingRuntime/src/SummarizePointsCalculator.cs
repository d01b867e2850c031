/*
 * Configures a summarize-points business object from the template: boundary and point layers,
 * selection flags, ID and name fields, report fields, an optional group field, a where clause and
 * the union field. GetOutputFields later asks that function for its field-name map and turns
 * template fields into name pairs.
 */
using System;
using System.Collections.Generic;
using BABusinessObjectsLib;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using dalraRa.ReportTemplates;

namespace dalraRa.ReportingRuntime
{
    internal class SummarizePointsCalculator : AnalysisBasedCalculator
    {
        protected override IBABusinessObject CreateFunction()
        {
            var template = (SummarizePointsMeta)Meta;
            var function = new SummarizePointsClass {BoundaryLayer = template.Boundaries.GetFeatureLayer()};
            function.UseSelectedBoundaries = template.UseSelectedBoundaries;
            function.PointLayer = template.Points.GetFeatureLayer();
            function.UseSelectedPoints = template.UseSelectedPoints;
            var rawFields = template.RawFields;
            // The ID field is the first raw field's MapTo, or a dummy field from the boundaries
            // when there are no raw fields. The name field uses the second raw field and otherwise
            // falls back to the ID. For example, one raw field mapped to "STORE_ID" gives
            // "STORE_ID" for both.
            var idFieldName = rawFields.Count > 0 ? rawFields[0].MapTo : GetDummyIdField(template.Boundaries);
            function.IDFieldName = idFieldName;
            if (rawFields.Count > 1)
                function.NameFieldName = rawFields[1].MapTo;
            else
                function.NameFieldName = idFieldName;
            var reportFields = new FieldsClass();
            // Only Points sums with a non-empty MapTo become report fields. Each one is a new
            // field that carries just the name.
            foreach (Sum field in template.Fields)
            {
                if (field.SumType != SumType.Points) continue;
                var mapTo = field.MapTo;
                if (String.IsNullOrEmpty(mapTo)) continue;
                IFieldEdit clone = new FieldClass();
                clone.Name = mapTo;
                reportFields.AddField((IField)clone);
            }
            function.ReportFields = reportFields;
            var groupBy = template.GroupBy;
            if (groupBy != null)
            {
                var groupByField = groupBy.MapTo;
                // A null MapTo leaves the group field unset.
                if (groupByField != null)
                    function.GroupFieldName = groupByField;
            }
            var whereClause = template.PointsWhereClause;
            // The where clause is set only when it has non-whitespace text.
            if(!String.IsNullOrWhiteSpace(whereClause))
                function.WhereClause = whereClause;
            function.FieldToUnionBy = template.UnionBy;
            return function;
        }

        /// <summary>
        /// Yields the group-by field first, then raw fields found in the function's map for the
        /// points index, then the sums.
        /// </summary>
        protected override IEnumerable<FieldMap> GetOutputFields(IBABusinessObject function)
        {
            var meta = (SummarizePointsMeta)Meta;
            var toBeCalculated = meta.RawFields;
            var groupBy = meta.GroupBy;
            if (groupBy != null)
            {
                yield return new FieldMap(groupBy);
            }
            string[] fields, mapTos;
            ((ISummarizePointsParameters2)function).GetFieldsNamesMap(out fields, out mapTos, esriBASummarizePointsAnalysisIndexes.esriBASUMMARIZEPOINTS_TA_SAL_POINTS);
            var map = new Dictionary<string, string>(fields.Length);
            for (var i = 0; i < fields.Length; i++)
            {
                // If a field name repeats, the later target overwrites the earlier one.
                map[fields[i]] = mapTos[i];
            }
            foreach(var field in toBeCalculated)
            {
                string mapTo;
                // A null MapTo is looked up as an empty string, because a null dictionary key
                // would throw.
                if(map.TryGetValue(field.MapTo ?? "", out mapTo))
                    yield return new FieldMap(field.Name, mapTo);
            }
            foreach (Sum field in meta.Fields)
            {
                switch(field.SumType)
                {
                    case SumType.Points:
                        var mapTo = field.MapTo;
                        if (!String.IsNullOrEmpty(mapTo))
                            yield return new FieldMap(field.Name, mapTo);
                        break;
                    // Point counts always map to the fixed column "POINTCOUNT", whatever their
                    // MapTo is. Sum types other than these two yield nothing.
                    case SumType.PointCount:
                        yield return new FieldMap(field.Name, "POINTCOUNT");
                        break;
                }
            }
        }
    }
}
