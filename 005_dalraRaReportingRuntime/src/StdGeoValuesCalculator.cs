/*
 * Builds a standard-geography identification business object from the report template, then pairs
 * that object's renamed output fields with template field names. CreateFunction passes the
 * boundary layer, the standard-geography feature class and their mapped field names, plus optional
 * store settings. GetOutputFields reads the new names the function assigned and matches them by
 * position with the same filtered field lists. Both methods filter through GetFieldMaps, so
 * names[i] lines up with the i-th field sent in CreateFunction.
 */
using System;
using System.Collections.Generic;
using BABusinessObjectsLib;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using dalraRa.ReportTemplates;
using ESRI.ArcGIS.Carto;

namespace dalraRa.ReportingRuntime
{
    internal class StdGeoValuesCalculator : AnalysisBasedCalculator
    {
        protected override IBABusinessObject CreateFunction()
        {
            var template = (StdGeoValuesMeta)Meta;
            var function = new IdentifyStandardGeographyBuilderClass
            {
                InputTradeArea = template.Boundaries.GetFeatureLayer(),
                TAAttributes = GetMapTos(template.RawFields),

                UseSelectedFeaturesOnly = template.UseSelectedBoundaries,

                InputBDS = template.StdGeos.GetDesktopReference().FeatureClass,
                BDSAttributes = GetMapTos(template.Fields)
            };
            // Store inputs are optional. When the template has no stores, the store class and both
            // store ID fields stay unset.
            if(template.Stores != null)
            {
                function.InputStores = template.Stores.GetFeatureClass();
                function.StoreIDFieldInStoresLayer = template.StoreId;
                function.StoreIDFieldInBoundariesLayer = template.BoundaryStoreId;
            }
            return function;
        }

        /// <summary>
        /// Returns only the target names, in the order GetFieldMaps keeps them. This order must
        /// match the index order of the function's new-name arrays.
        /// </summary>
        private static string[] GetMapTos(FieldCollection fields)
        {
            var maps = GetFieldMaps(fields);
            var result = new string[maps.Length];
            for (var i = 0; i < maps.Length; i++)
            {
                result[i] = maps[i].MapTo;
            }
            return result;
        }

        /// <summary>
        /// Fields whose MapTo is null or empty are dropped. For example, three fields with one
        /// unmapped give an array of two.
        /// </summary>
        private static FieldMap[] GetFieldMaps(FieldCollection fields)
        {
            var result = new List<FieldMap>(fields.Count);
            foreach (var field in fields)
            {
                var mapTo = field.MapTo;
                if(!String.IsNullOrEmpty(mapTo))
                    result.Add(new FieldMap(field.Name, mapTo));
            }
            return result.ToArray();
        }

        /// <summary>
        /// This is a lazy iterator. Trade-area fields are yielded first, then standard-geography
        /// fields, and each keeps its template name with the function's new name as MapTo.
        /// </summary>
        protected override IEnumerable<FieldMap> GetOutputFields(IBABusinessObject function)
        {
            var meta = (StdGeoValuesMeta)Meta;
            var maps = GetFieldMaps(meta.RawFields);
            var newNames = (INewNames)function;
            var names = newNames.NewTradeAreaNames;
            for (var i = 0; i < maps.Length; i++)
            {
                var map = maps[i];
                map.MapTo = names[i];
                yield return map;
            }
            maps = GetFieldMaps(meta.Fields);
            names = newNames.NewBDSNames;
            for (var i = 0; i < maps.Length; i++)
            {
                var map = maps[i];
                map.MapTo = names[i];
                yield return map;
            }
        }
    }
}
