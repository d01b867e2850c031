namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Called after the local value of a property changes on an element.
	/// </summary>
	public delegate void PropertyChangedCallback(ReportElement sender);
}
