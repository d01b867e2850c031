
/*
 * Reads the signed-in user's profile from the portal's community/self call.
 */
using System.Threading.Tasks;
using dalraRa.BAOClient;
using dalraRa.ReportTemplates;

namespace dalraRa.Common.Portal
{
	/// <summary>The users of the portal (sharing/rest/community/).</summary>
	public static class Community
	{
		/// <summary>The signed-in user.</summary>
		public static async Task<PortalUserInfo> SelfAsync()
		{
			// Posts f=json and the token; a JSON error answer throws BAException before anything
			// is deserialized.
			return Json.Deserialize<PortalUserInfo>(await Connection.GetResponseAsync(Connection.GetUri("community/self"), Connection.CreateParameters()).ConfigureAwait(false));
		}
	}
}
