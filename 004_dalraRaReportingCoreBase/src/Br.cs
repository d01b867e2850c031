namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A line break.
	/// </summary>
	public class Br : TextInline
	{
		public override string GetPlainText()
		{
			return "\n";
		}
	}
}
