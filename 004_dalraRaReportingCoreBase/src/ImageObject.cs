namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// An image, floating in a section or inside a table cell.
	/// </summary>
	public class ImageObject : ExternalObject
	{
		public override ContentType ContentType
		{
			get { return ContentType.Image; }
		}
	}
}
