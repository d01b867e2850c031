
using System;

namespace dalraRa.Common
{
	/// <summary>
	/// The header of a template folder's metadata, read without the rest of it: the kind of the
	/// template (Standard, Custom, Business, ...).
	/// </summary>
	public class FusionReportMetaHeader
	{
		public string Type { get; private set; }

		public static FusionReportMetaHeader FromDirectory(string path)
		{
			throw new NotImplementedException("Template metadata comes with the report builders.");
		}
	}
}
