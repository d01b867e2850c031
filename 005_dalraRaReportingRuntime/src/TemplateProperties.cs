/*
 * Reads an item's "countries" and "hierarchy" properties and reports whether a given country and
 * hierarchy match both.
 */
using System.Collections.Generic;
using System.Linq;
using dalraRa.Common.GEClient;
using dalraRa.Common.Portal.CommonAuxiliaryClasses;

namespace dalraRa.ReportingRuntime
{
    public class TemplateProperties
    {
        private readonly HashSet<string> _countries; 
        private readonly string _hierarchy;

        public TemplateProperties(UserItem item)
        {
            var itemProps = item.properties ?? new Dictionary<string, string>();
            var countries = itemProps.ContainsKey("countries") ? itemProps["countries"] : string.Empty;
            // A missing properties dictionary or key counts as empty. The list is split on commas
            // and trimmed, so "US, CA" gives {"US","CA"}.
            _countries = new HashSet<string>(countries.Split(',').Select(x => x.Trim()));
            _hierarchy = itemProps.ContainsKey("hierarchy") ? itemProps["hierarchy"] : string.Empty;
        }

        public bool IsHierarchySupported(CountryInfo info, GEHierarchy hierarchy)
        {
            // Both the country ID and the exact hierarchy ID must match.
            return _countries.Contains(info.id) && _hierarchy == hierarchy.id;
        }

        /// <summary>
        /// Re-parses the item's properties on every call.
        /// </summary>
        public static bool IsHierarchySupported(CountryInfo country, GEHierarchy hierarchy, UserItem item)
        {
            var tp = new TemplateProperties(item);
            return tp.IsHierarchySupported(country, hierarchy);
        }
    }
}
