namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A column of a report data table.
	/// </summary>
	public class ReportDataColumn
	{
		public ReportDataColumn(ReportDataTable table, string name, DataType type)
		{
			Table = table;
			Name = name;
			Type = type;
		}

		public ReportDataTable Table { get; private set; }

		public string Name { get; private set; }

		public DataType Type { get; set; }

		/// <summary>
		/// The name shown for the column; the name unless set.
		/// </summary>
		public string Alias
		{
			get { return alias ?? Name; }
			set { alias = value; }
		}

		private string alias;

		public override string ToString()
		{
			return Name;
		}
	}
}
