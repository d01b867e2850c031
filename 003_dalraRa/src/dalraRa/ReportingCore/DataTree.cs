using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// The template's query results nested by their GroupBy fields: the root holds every row of
    /// every query, and each level below splits the rows by the next group field, one child per
    /// value in the order the values first appear. Queries share a group when their field values
    /// at that level are equal, so sections of several queries can be grouped together.
    /// </summary>
    class DataTree
    {
        private readonly Dictionary<string, DataRecord[]> rows = new Dictionary<string, DataRecord[]>();
        private readonly Dictionary<string, DataTree> groupsByKey = new Dictionary<string, DataTree>();
        private readonly List<DataTree> groups = new List<DataTree>();
        private readonly Dictionary<string, int> depths;

        private DataTree(DataTree parent, Dictionary<string, int> depths)
        {
            this.Parent = parent;
            this.depths = depths;
            this.Level = parent == null ? 0 : parent.Level + 1;
        }

        public int Level { get; private set; }

        public DataTree Parent { get; private set; }

        /// <summary>
        /// The value of the group field that made this group; null for the root.
        /// </summary>
        public object Key { get; private set; }

        public IEnumerable<DataTree> Groups
        {
            get { return groups; }
        }

        /// <summary>
        /// Runs every query of the template and nests its rows.
        /// </summary>
        public static DataTree Build(ReportTemplate template, ReportDataSource data)
        {
            var root = new DataTree(null, new Dictionary<string, int>());
            foreach (var query in template.Queries)
            {
                string name = query.Name ?? "";
                root.depths[name] = query.GroupBy.Count;
                IEnumerable<DataRecord> records = data.QueryData(query);
                root.Add(name, query.GroupBy, records.ToArray());
            }
            return root;
        }

        /// <summary>
        /// The rows of the query within this group. A query grouped less deeply than this level
        /// gives the rows of the group it was last split into; a query grouped at least this
        /// deep that has no rows in this group gives none; an unknown query gives none.
        /// </summary>
        public IEnumerable<DataRecord> GetAllRows(string query)
        {
            query = query ?? "";
            for (var tree = this; tree != null; tree = tree.Parent)
            {
                DataRecord[] result;
                if (tree.rows.TryGetValue(query, out result))
                {
                    return result;
                }
                int depth;
                if (!depths.TryGetValue(query, out depth) || depth >= tree.Level)
                {
                    break;
                }
            }
            return new DataRecord[0];
        }

        private void Add(string query, IList<FieldReference> groupBy, DataRecord[] records)
        {
            rows[query] = records;
            if (groupBy.Count <= Level)
            {
                return;
            }
            FieldReference field = groupBy[Level];
            // Enumerable.GroupBy keeps the order in which the keys first appear
            foreach (var group in records.GroupBy(r => GetKey(r.GetValue(field))))
            {
                DataTree child;
                if (!groupsByKey.TryGetValue(group.Key, out child))
                {
                    child = new DataTree(this, depths);
                    child.Key = group.First().GetValue(field);
                    groupsByKey.Add(group.Key, child);
                    groups.Add(child);
                }
                child.Add(query, groupBy, group.ToArray());
            }
        }

        private static string GetKey(object value)
        {
            if (value == null || value is DBNull)
            {
                return "";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
