// Stand-in for the host GIS framework's query filter interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Selects the rows a search returns: a where clause, and the fields to fetch.</summary>
	public interface IQueryFilter
	{
		/// <summary>Comma-separated field names; "*" for all.</summary>
		string SubFields { get; set; }
		string WhereClause { get; set; }
		void AddField(string SubField);
	}
}
