/*
 * Records what merging one element's lists into another's produced. MergeLists fills AddedItems
 * with source elements appended under a free name, MergedItems with the source/target pairs it
 * matched, Children with a nested result per target name, and RenamingMap with source names that
 * changed. ListMergeScope gives MergeLists one property's two lists and a name lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Represents a possible outcome while merging two XML templates.
    /// </summary>
    public class MergeResult
    {
        /// <summary>
        /// Creates a clean structure for merge result.
        /// </summary>
        public MergeResult()
        {
            this.AddedItems = new List<MetaElement>();
            // MergeLists keys this by target element name and MergeWith keys it by property name;
            // ordinal comparison keeps names that differ only in case apart.
            this.Children = new Dictionary<string, MergeResult>(StringComparer.Ordinal);
            this.MergedItems = new List<Item>();
            // Maps a source element's former name to its new name; MergeLists adds an entry only
            // when the two differ.
            this.RenamingMap = new Dictionary<string, string>(StringComparer.Ordinal);
        }

        public List<MetaElement> AddedItems { get; private set; }
        public Dictionary<string, MergeResult> Children { get; private set; }
        public List<Item> MergedItems { get; private set; }
        public Dictionary<string, string> RenamingMap { get; private set; }

        public struct Item
        {
            public MetaElement Source { get; set; }
            public MetaElement Target { get; set; }
        }
    }

    internal class ListMergeScope : IMergeScope
    {
        private Func<string, bool> contains;

        public ListMergeScope(MetaProperty property, IList source, IList target, Func<string, bool> contains)
        {
            this.Property = property.Name;
            this.Source = source;
            this.Target = target;
            this.contains = contains;
        }

        public string Property { get; private set; }
        public IList Source { get; private set; }
        public IList Target { get; private set; }
        public bool FreeName(string name)
        {
            // A name is free when the supplied lookup does not find it; MergeLists hands this to
            // ValidateNameOverride as the accept predicate.
            return !this.contains(name);
        }
    }
}
