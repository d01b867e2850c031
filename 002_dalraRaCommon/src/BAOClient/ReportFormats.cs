
using System;

namespace dalraRa.BAOClient
{
	/// <summary>The formats that the online report service makes.</summary>
	[Flags]
	public enum ReportFormats
	{
		Unknown = 0,
		Pdf = 1,
		Xlsx = 2,
		Html = 4,
		Csv = 8,
		Zip = 16
	}
}
