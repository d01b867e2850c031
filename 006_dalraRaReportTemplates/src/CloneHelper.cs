/*
 * Copies values for report metadata, cloning each value on the way. Clone tries its strategies in
 * order. It uses parameter-aware cloning for ICloneableElement when parameters are given,
 * element-wise cloning for arrays, and ICloneable.Clone otherwise; as a last resort it returns the
 * value itself. Both CopyFrom helpers and CopyValue go through Clone, and CloneElement calls the
 * element's parameter-aware clone with the meta's Parameters.
 */
using dalraRa.ReportingCoreBase;
using System;
using System.Collections;
using System.Collections.Generic;

namespace dalraRa.ReportTemplates
{
    public static class CloneHelper
    {		
        public static void CopyFrom(this IList target, IEnumerable source, IDictionary<string, Parameter> parameters)
        {
            foreach (var item in source)
            {
                target.Add(Clone(item, parameters));
            }
        }

        public static void CopyFrom<TKey, TValue>(this IDictionary<TKey, TValue> target, IDictionary<TKey, TValue> source, Predicate<TKey> sourceFilter, IDictionary<string, Parameter> parameters)
        {
            foreach (var pair in source)
            {
                // A null filter copies every pair; Add throws if the target already holds a key.
                if (sourceFilter == null || sourceFilter(pair.Key))
                {
                    target.Add(pair.Key, (TValue)Clone(pair.Value, parameters));
                }
            }
        }

        public static object Clone(object value, IDictionary<string, Parameter> parameters = null)
        {
            // Without parameters, ICloneableElement values fall through to the array or ICloneable
            // branches.
            if (parameters != null && value is ICloneableElement)
            {
                return ((ICloneableElement)value).Clone(parameters);
            }
            if (value is Array)
            {
                var arr = (IList)value;
                // The shallow array clone keeps the length and element type, and each slot is then
                // replaced by a recursive clone.
                var clone = (IList)((ICloneable)arr).Clone();
                for (var i = 0; i < arr.Count; i++)
                {
                    clone[i] = Clone(arr[i], parameters);
                }
                return clone;
            }
            var tmp = value as ICloneable;
            if (tmp != null)
            {
                return tmp.Clone();
            }
            return value;
        }

        public static T CloneElement<T>(this FusionReportMeta meta, T element) where T : MetaElement
        {
            return (T)((ICloneableElement)element).Clone(meta.Parameters);
        }

        public static void CopyValue(MetaElement source, MetaElement target, MetaProperty property)
        {
            object value;
            // Only a locally set value is copied; otherwise the target's local value is cleared,
            // so the target mirrors the source's local state for this property.
            if (source.TryGetLocalValue(property, out value))
            {
                target.SetValue(property, Clone(value));
            }
            else
            {
                target.ClearValue(property);
            }
        }
    }
}
