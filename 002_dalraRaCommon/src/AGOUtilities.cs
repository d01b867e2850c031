
using System;
using System.Collections.Specialized;
using System.Globalization;
using dalraRa.BAOClient;
using dalraRa.Common.Portal;

namespace dalraRa.Common
{
	/// <summary>
	/// Sign-in to the portal. The portal is the global property Portal (its address, e.g.
	/// http://127.0.0.1:8080/); the user signs in as the global property PortalUserName with
	/// PortalPassword. The token that the portal's generateToken gives is kept until a minute
	/// before it expires.
	/// </summary>
	public static class AGOUtilities
	{
		private static readonly object s_lock = new object();
		private static string s_signedInTo, s_token, s_expires;
		private static DateTime s_expiresUtc;

		/// <summary>True when a portal and a user are set and the portal gives the user a token.</summary>
		public static bool SignedIn
		{
			get
			{
				if (string.IsNullOrEmpty(Portal) || string.IsNullOrEmpty(AGOUserName))
					return false;
				try
				{
					string token, expires;
					GetToken(out token, out expires);
					return true;
				}
				catch (Exception e) when (e is BAException || e is System.Net.Http.HttpRequestException)
				{
					return false;
				}
			}
		}

		/// <summary>True when the signed-in user's account is of level 2 (may create and share content).</summary>
		public static bool SignedInWithOrganizationalLevel2Account
		{
			get { return SignedIn && Community.SelfAsync().GetAwaiter().GetResult().Level == "2"; }
		}

		public static string AGOUserName
		{
			get { return GlobalProperties.Get("PortalUserName", ""); }
		}

		/// <summary>The address of the portal; empty when none is set.</summary>
		public static string Portal
		{
			get { return GlobalProperties.Get("Portal", ""); }
		}

		/// <summary>The signed-in user's token and when it expires (milliseconds since 1970, UTC).</summary>
		public static void GetToken(out string token, out string expires)
		{
			lock (s_lock)
			{
				string signIn = Portal + "|" + AGOUserName;
				if (s_signedInTo != signIn || DateTime.UtcNow > s_expiresUtc.AddMinutes(-1))
				{
					var parameters = new NameValueCollection
					{
						{ "username", AGOUserName },
						{ "password", GlobalProperties.Get("PortalPassword", "") },
						{ "expiration", "60" },
						{ "f", "json" },
					};
					var answer = Json.Deserialize<TokenResult>(Connection.GetResponseAsync(Connection.GetUri("generateToken"), parameters).GetAwaiter().GetResult());
					s_token = answer.token;
					s_expires = answer.expires.ToString(CultureInfo.InvariantCulture);
					s_expiresUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(answer.expires);
					s_signedInTo = signIn;
				}
				token = s_token;
				expires = s_expires;
			}
		}

		private class TokenResult
		{
			public string token { get; set; }
			public long expires { get; set; }
		}
	}
}
