using System.Collections.Generic;
using System.Linq;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Selects the records of a report part: the rows of Table with joined tables, sorted, grouped
	/// by the GroupBy fields (one level per field) and cut to MaxRowCount rows (negative: no limit).
	/// </summary>
	public class ReportDataQuery : IReferenceTables, IReferenceFields
	{
		public ReportDataQuery()
		{
			GroupBy = new List<FieldReference>();
			Sortings = new List<Sorting>();
			Joins = new List<DataJoin>();
			MaxRowCount = -1;
		}

		public string Name { get; set; }

		public string Table { get; set; }

		public List<FieldReference> GroupBy { get; private set; }

		public List<Sorting> Sortings { get; private set; }

		public List<DataJoin> Joins { get; private set; }

		public int MaxRowCount { get; set; }

		public ReportDataQuery Clone()
		{
			var query = new ReportDataQuery { Name = Name, Table = Table, MaxRowCount = MaxRowCount };
			query.GroupBy.AddRange(GroupBy);
			query.Sortings.AddRange(Sortings.Select(s => s.Clone()));
			query.Joins.AddRange(Joins.Select(j => j.Clone()));
			return query;
		}

		/// <summary>
		/// The query's table followed by the joined tables.
		/// </summary>
		string[] IReferenceTables.Tables
		{
			get { return new[] { Table }.Concat(Joins.Select(j => j.Table)).ToArray(); }
			set
			{
				Table = value[0];
				for (int i = 0; i < Joins.Count; i++)
				{
					Joins[i].Table = value[i + 1];
				}
			}
		}

		/// <summary>
		/// The group fields followed by the sort fields.
		/// </summary>
		FieldReference[] IReferenceFields.Fields
		{
			get { return GroupBy.Concat(Sortings.Select(s => s.Field)).ToArray(); }
			set
			{
				for (int i = 0; i < GroupBy.Count; i++)
				{
					GroupBy[i] = value[i];
				}
				for (int i = 0; i < Sortings.Count; i++)
				{
					Sortings[i].Field = value[GroupBy.Count + i];
				}
			}
		}

		public override string ToString()
		{
			return Name + " (" + Table + ")";
		}
	}
}
