namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Content whose value the report supplies: titles, page number, date, variables.
	/// </summary>
	public abstract class SpecialObject : Content
	{
		public override ContentType ContentType
		{
			get { return ContentType.Special; }
		}
	}
}
