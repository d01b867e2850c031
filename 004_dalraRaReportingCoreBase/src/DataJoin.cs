using System.Collections.Generic;
using System.Linq;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Joins another table to the records of a query: a record is joined to the rows of Table
	/// whose Key columns equal its To columns. Without keys, rows are joined by position.
	/// </summary>
	public class DataJoin
	{
		public DataJoin()
		{
			Key = new List<string>();
			To = new List<string>();
		}

		public string Table { get; set; }

		/// <summary>
		/// Columns of the joined table.
		/// </summary>
		public List<string> Key { get; private set; }

		/// <summary>
		/// Columns of the query's table, in the order of Key.
		/// </summary>
		public List<string> To { get; private set; }

		/// <summary>
		/// A join of the table on the given fields, which have the same names on both sides.
		/// </summary>
		public static DataJoin CreateDataJoin(string table, IEnumerable<string> fields)
		{
			var join = new DataJoin { Table = table };
			var names = fields.ToArray();
			join.Key.AddRange(names);
			join.To.AddRange(names);
			return join;
		}

		public DataJoin Clone()
		{
			var join = new DataJoin { Table = Table };
			join.Key.AddRange(Key);
			join.To.AddRange(To);
			return join;
		}
	}
}
