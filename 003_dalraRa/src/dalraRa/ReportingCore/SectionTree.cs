/*
 * Arranges a template's sections into a tree by nesting level, which Renderer later walks against
 * the grouped data. Builder takes sections in template order and gives each a level: its own
 * Level, or, for a data section, the GroupBy count of its query. It then either creates one
 * subtree per missing level or climbs back to an ancestor before appending. Consecutive sections
 * with the same query and type share one SectionList leaf, and details headers are held back and
 * attached as Header of the next leaf. OutputChunk pairs one section with the records it is
 * rendered from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    internal class SectionTree
    {
        public SectionTree(SectionTree parent)
        {
            this.Children = new List<Object>();
            this.Parent = parent;
        }

        /// <summary>
        /// A mix of SectionTree subtrees and SectionList leaves, in template order. Renderer tells
        /// them apart by type.
        /// </summary>
        public List<Object> Children { get; private set; }
        /// <summary>
        /// The root is 0, and each subtree is one level below its parent.
        /// </summary>
        public int Level { get; private set; }
        public SectionTree Parent { get; private set; }


        public class Builder
        {
            SectionTree currentTree;
            Dictionary<string, int> depths;
            List<Section> detailsHeader;


            public Builder(ReportTemplate reportTemplate)
            {
                this.Root = new SectionTree(null);
                this.currentTree = Root;

                // Maps each query name to its number of GroupBy columns. A duplicate query name
                // makes Dictionary.Add throw.
                this.depths = new Dictionary<string, int>(reportTemplate.Queries.Count);
                foreach (var query in reportTemplate.Queries)
                {
                    depths.Add(query.Name, query.GroupBy.Count);
                }
            }

            public SectionTree Root { get; private set; }

            public void Add(Section section)
            {
                int level;
                switch (section.Type)
                {
                    // A Data section whose query is missing from the template throws at this
                    // lookup.
                    case SectionType.Data:
                        // data sections are placed at the grouping depth of their query
                        level = this.depths[section.Query];
                        break;

                    // save the details header for later
                    case SectionType.DetailsHeader:
                        // Details headers are collected until the next other section arrives. That
                        // section then starts a new leaf that takes them as its Header.
                        if (detailsHeader == null)
                        {
                            detailsHeader = new List<Section>();
                        }
                        detailsHeader.Add(section);
                        return;

                    default:
                        // otherwise, level is explicitly specified
                        level = section.Level;
                        break;
                }

                // Descending always creates new subtrees and never reuses an earlier one. Example:
                // GroupHeader at level 1, then Data at depth 2, then GroupFooter at level 1. This
                // gives root, subtree 1 holding a leaf with GroupHeader, subtree 2 inside it
                // holding the Data leaf, and after rewinding, a new GroupFooter leaf in subtree 1.
                while (level > this.currentTree.Level)
                {
                    // prepare subtree (intermediate)
                    var tree = new SectionTree(this.currentTree);
                    tree.Level = this.currentTree.Level + 1;
                    this.currentTree.Children.Add(tree);
                    this.currentTree = tree;
                }
                while (level < this.currentTree.Level)
                {
                    // rewind
                    this.currentTree = this.currentTree.Parent;
                }

                SectionList leafNode = null;
                int lastChildIndex = this.currentTree.Children.Count;
                if (lastChildIndex != 0)
                {
                    leafNode = this.currentTree.Children[lastChildIndex - 1] as SectionList;
                    // A new leaf is needed when details headers are waiting, or when the last
                    // leaf's first section has a different query or type. A subtree as the last
                    // child also leads to a new leaf, because the cast yields null.
                    if (detailsHeader != null || (leafNode != null && (leafNode[0].Query != section.Query || leafNode[0].Type != section.Type)))
                    {
                        // different table coming in, new leaf node is needed
                        leafNode = null;
                    }
                }

                if (leafNode == null)
                {
                    // prepare new leaf
                    leafNode = new SectionList();
                    this.currentTree.Children.Add(leafNode);
                }

                leafNode.Add(section);

                if (detailsHeader != null)
                {
                    leafNode.Header = detailsHeader.ToArray();
                    detailsHeader = null;
                }
            }
        }
    }

    class SectionList : List<Section>
    {
        public Section[] Header { get; set; }
    }

    /// <summary>
    /// Because OutputChunk is a struct, setting Header changes only the copy that holds it.
    /// </summary>
    struct OutputChunk
    {
        public OutputChunk(Section section, DataRecord[] data, DataTree dataTree)
            : this()
        {
            this.Section = section;
            this.Data = data;
            this.DataTree = dataTree;
        }

        public OutputChunk(Section section, DataRecord[] data, DataTree dataTree, int alternationIndex)
            : this(section, data, dataTree)
        {
            this.AlternationIndex = alternationIndex;
        }

        /// <summary>
        /// Stays 0 unless set by the constructor that takes an alternation index, which only data
        /// rows use.
        /// </summary>
        public int AlternationIndex { get; private set; }
        public Section Section { get; private set; }
        public DataRecord[] Data { get; private set; }
        public DataTree DataTree { get; private set; }
        public Section[] Header { get; set; }
    }
}
