
using System;

namespace dalraRa.Common
{
	/// <summary>
	/// Sign-in to the portal.
	/// </summary>
	public static class AGOUtilities
	{
		public static bool SignedIn
		{
			get { throw new NotImplementedException("Portal sign-in comes with the online reports."); }
		}

		public static bool SignedInWithOrganizationalLevel2Account
		{
			get { throw new NotImplementedException("Portal sign-in comes with the online reports."); }
		}

		public static string AGOUserName
		{
			get { throw new NotImplementedException("Portal sign-in comes with the online reports."); }
		}

		/// <summary>The address of the portal.</summary>
		public static string Portal
		{
			get { throw new NotImplementedException("Portal sign-in comes with the online reports."); }
		}

		public static void GetToken(out string token, out string expires)
		{
			throw new NotImplementedException("Portal sign-in comes with the online reports.");
		}
	}
}
