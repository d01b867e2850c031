namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A column of a table; the width is in twips.
	/// </summary>
	public class TableColumn : ReportElement
	{
		public int Width { get; set; }

		/// <summary>
		/// The table the column belongs to, or null.
		/// </summary>
		public Table Table
		{
			get { return Parent as Table; }
		}
	}
}
