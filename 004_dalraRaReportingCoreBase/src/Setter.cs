namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A value for one property, as held by a style or a trigger case.
	/// </summary>
	public class Setter
	{
		public Setter(ReportProperty property, object value)
		{
			Property = property;
			Value = value;
		}

		public ReportProperty Property
		{
			get;
			private set;
		}

		public object Value
		{
			get;
			set;
		}

		public override string ToString()
		{
			return Property.Name + "=" + Value;
		}
	}
}
