
using System;
using System.Threading.Tasks;
using dalraRa.ReportTemplates;

namespace dalraRa.Common.Portal
{
	/// <summary>The users of the portal.</summary>
	public static class Community
	{
		public static Task<PortalUserInfo> SelfAsync() { throw new NotImplementedException("The portal comes with the online reports."); }
	}
}
