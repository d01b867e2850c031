namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The type of a report data column, under the names the template and runtime generations use.
	/// Number and NumericDataType are integer types and DateTime and DateTimeDataType are blob
	/// (image file) types, as the runtime maps them to and from geodatabase field types; Date is a
	/// calendar date. NULL means no type.
	/// </summary>
	/// <remarks>
	/// The names are declared in an order for which ToString gives String, Double, Integer and
	/// Blob.
	/// </remarks>
	public enum DataType
	{
		NULL = -1,
		StringDataType = 0,
		String = 0,
		Text = 0,
		Double = 1,
		Single = 1,
		Float = 1,
		ColumnDataType = 1,
		Numeric = 1,
		Int = 2,
		NumericDataType = 2,
		Number = 2,
		Integer = 2,
		Int32 = 2,
		DateTime = 3,
		File = 3,
		Blob = 3,
		DateTimeDataType = 3,
		Image = 3,
		Date = 4,
	}
}
