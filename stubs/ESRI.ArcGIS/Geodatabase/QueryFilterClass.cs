// Stand-in for the host GIS framework's query filter (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public class QueryFilterClass : QueryFilter, IQueryFilter
	{
		private string m_subFields = "*";

		public string SubFields { get { return m_subFields; } set { m_subFields = string.IsNullOrEmpty(value) ? "*" : value; } }

		public string WhereClause { get; set; }

		/// <summary>Adds a field to fetch; the first added replaces "*".</summary>
		public void AddField(string SubField)
		{
			m_subFields = m_subFields == "*" ? SubField : m_subFields + "," + SubField;
		}
	}
}
