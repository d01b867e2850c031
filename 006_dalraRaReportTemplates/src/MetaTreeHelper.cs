/*
 * Recursively and lazily collects every ParameterReference stored in a tree of meta elements, in
 * the order each element's LocalValues yields its values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.ReportTemplates
{
    public static class MetaTreeHelper
    {
        public static IEnumerable<ParameterReference>
            GetParameterReferences(MetaElement element,
                Predicate<MetaElement> predicate = null)
        {
            // A rejected element prunes its whole subtree, since the predicate is also passed to
            // every recursive call.
            if ((predicate != null) && !predicate(element))
            {
                yield break;
            }

            foreach (var pair in element.LocalValues)
            {
                if (pair.Value is ParameterReference)
                {
                    yield return (ParameterReference)pair.Value;
                    continue;
                }

                if (pair.Value is MetaElement)
                {
                    foreach (var reference in
                        GetParameterReferences((MetaElement)pair.Value, predicate))
                    {
                        yield return reference;
                    }
                    continue;
                }

                // Only MetaElement items of a collection are visited, so a ParameterReference
                // stored directly in a collection is not returned. A string value, being an
                // IEnumerable of char, yields nothing.
                if (pair.Value is IEnumerable)
                {
                    foreach (var reference in
                        ((IEnumerable)pair.Value)
                        .OfType<MetaElement>()
                        .SelectMany(v => GetParameterReferences(v, predicate)))
                    {
                        yield return reference;
                    }
                }
            }
        }
    }
}
