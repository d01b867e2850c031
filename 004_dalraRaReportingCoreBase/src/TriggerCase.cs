namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// One case of a trigger: the key it matches and the values it sets. The default case has no
	/// key.
	/// </summary>
	public class TriggerCase
	{
		private readonly SetterCollection setters = new SetterCollection();

		public TriggerCase(string key)
		{
			Key = key;
		}

		public string Key
		{
			get;
			private set;
		}

		public SetterCollection Setters
		{
			get { return setters; }
		}

		/// <summary>
		/// A parsed form of the key, kept by the trigger that evaluates it.
		/// </summary>
		internal object Condition
		{
			get;
			set;
		}
	}
}
