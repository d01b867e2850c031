
using dalraRa.Common.Portal;

namespace dalraRa.Common.GEClient
{
	/// <summary>The signed-in user of the portal.</summary>
	public static class UserInfo
	{
		public static string fullName
		{
			get { return Community.SelfAsync().GetAwaiter().GetResult().FullName; }
		}
	}
}
