namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// An image taken from the data: the file in the image column of the record's row of the
	/// table named by DataTable.
	/// </summary>
	public class MapImageObject : ImageObject
	{
		public static readonly ReportProperty DataTableProperty = ReportProperty.Register("DataTable", typeof(string), typeof(MapImageObject), null);

		public string DataTable
		{
			get { return (string)GetValue(DataTableProperty); }
			set { SetValue(DataTableProperty, value); }
		}
	}
}
