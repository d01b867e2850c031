namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Binds a property of an element to a report variable, whose text becomes the property's
	/// value when the report is rendered.
	/// </summary>
	public class VariableBinding
	{
		public ReportProperty Property { get; set; }

		public string Variable { get; set; }

		public VariableBinding Clone()
		{
			return new VariableBinding { Property = Property, Variable = Variable };
		}
	}
}
