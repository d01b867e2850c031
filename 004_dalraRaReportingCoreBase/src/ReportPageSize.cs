using System.Drawing.Printing;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Page sizes a template names; a size given by width and height is Custom.
	/// </summary>
	public static class ReportPageSize
	{
		public const PaperKind Custom = PaperKind.Custom;
		public const PaperKind A4 = PaperKind.A4;
		public const PaperKind Letter = PaperKind.Letter;
	}
}
