using System.Windows.Forms;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// One sort key of a query. DataType "number" compares values as numbers and "text" as text;
	/// without it values of the column's type are compared.
	/// </summary>
	public class Sorting
	{
		public Sorting()
		{
			Order = SortOrder.Ascending;
		}

		public FieldReference Field { get; set; }

		public SortOrder Order { get; set; }

		public string DataType { get; set; }

		public Sorting Clone()
		{
			return (Sorting)MemberwiseClone();
		}
	}
}
