
using System;
using System.Threading.Tasks;
using dalraRa.ReportTemplates;

namespace dalraRa.Common.Portal
{
	/// <summary>Helpers of the portal.</summary>
	public static class PortalUtilities
	{
		public static Task<string> GetFolderIDAsync(string title) { throw new NotImplementedException("The portal comes with the online reports."); }
		public static string DCMetadataToSimpleJSON(FusionReportMeta meta, string hierarchyID) { throw new NotImplementedException("The portal comes with the online reports."); }
	}
}
