namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The kind of a trigger, written as the type attribute of a trigger element.
	/// </summary>
	public enum TriggerType
	{
		/// <summary>
		/// Compares one field with the case keys ("=0", "&gt;0", "&lt;=10", "[0;10)").
		/// </summary>
		OneField,
		/// <summary>
		/// Compares two fields with zero; keys "EE" to "LL".
		/// </summary>
		TwoFields,
	}
}
