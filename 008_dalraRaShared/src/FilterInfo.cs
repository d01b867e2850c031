/*
 * Describes a filter by name, alias, category and keywords, exposed read-only through IFilterInfo
 * while FilterInfo keeps setters.
 */
namespace dalraRa.Shared
{
    public interface IFilterInfo
    {
        string Alias { get; }
        string[] Keywords { get; }
        string Name { get; }
        string Category { get; }
    }

    public class FilterInfo : IFilterInfo
    {
        public FilterInfo(string name, string alias)
        {
            Alias = alias;
            Name = name;
        }

		/// <summary>
		/// Static, so one value is shared across all filters.
		/// </summary>
		public static int MinFilterLengthToCheckKeyword;
        
        public string Alias { get; set; }
        public string[] Keywords { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
    }    
}
