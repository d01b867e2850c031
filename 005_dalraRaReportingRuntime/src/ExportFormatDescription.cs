/*
 * Describes an export format by name and extensions; ToString returns only the display name.
 */
namespace dalraRa.ReportingRuntime 
{
	public struct ExportFormatDescription
	{
		public string DisplayName;
		public string FileExtenstion;
		public string HtmlExtType;
		public int num;

		public override string ToString()
		{
			return DisplayName;
		}
	}
}
