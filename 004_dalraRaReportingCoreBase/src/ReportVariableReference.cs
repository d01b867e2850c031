namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The text of a report variable.
	/// </summary>
	public class ReportVariableReference : SpecialObject
	{
		public string VariableName { get; set; }
	}
}
