namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// An element or object that refers to data fields; setting Fields renames them in place.
	/// </summary>
	public interface IReferenceFields
	{
		FieldReference[] Fields { get; set; }
	}
}
