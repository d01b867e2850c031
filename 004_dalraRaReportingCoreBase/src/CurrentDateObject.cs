namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The date the report is made, in a .NET date format ("d" unless set).
	/// </summary>
	public class CurrentDateObject : SpecialObject
	{
		public CurrentDateObject()
		{
			Format = "d";
		}

		public string Format { get; set; }
	}
}
