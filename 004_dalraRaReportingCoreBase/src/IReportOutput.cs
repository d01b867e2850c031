using System.IO;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Where a rendered report goes: its format (pdf, xlsx, html, ...) and the stream it is
	/// written to.
	/// </summary>
	public interface IReportOutput
	{
		string Format
		{
			get;
		}

		Stream Open();
	}
}
