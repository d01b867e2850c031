/*
 * A plain-text inline. GetPlainText turns a null Text into an empty string, but ToString does not.
 */
namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Plain text.
	/// </summary>
	public class TextRun : TextInline
	{
		public string Text { get; set; }

		public override string GetPlainText()
		{
			return Text ?? "";
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
