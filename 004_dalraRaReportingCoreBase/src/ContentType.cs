namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The kind of a content object. SWF is another name of Swf.
	/// </summary>
	public enum ContentType
	{
		Text,
		Field,
		Subtable,
		Image,
		Swf,
		SWF = Swf,
		Chart,
		Special,
	}
}
