
using System;

namespace dalraRa.Common.GEClient
{
	/// <summary>The signed-in user of the portal.</summary>
	public static class UserInfo
	{
		public static string fullName { get { throw new NotImplementedException("Portal sign-in comes with the online reports."); } }
	}
}
