
namespace dalraRa.Common.GEClient.ArcGISOnline
{
	/// <summary>
	/// How the online services are reached. With the global property OnlineTasksUseAltURL the report
	/// service is one of the user's own, which takes no token unless OnlineTasksAltURLRequiresToken
	/// is set; otherwise every call carries the signed-in user's token.
	/// </summary>
	public class ArcGISOnlineInfo
	{
		public bool OnlineTasksUseAltURL
		{
			get { return GlobalProperties.OnlineTasksUseAltURL; }
		}

		public bool OnlineTasksAltURLRequiresToken
		{
			get { return bool.Parse(GlobalProperties.Get("OnlineTasksAltURLRequiresToken", "false")); }
		}

		/// <summary>The signed-in user's token.</summary>
		public string Token
		{
			get
			{
				string token, expires;
				AGOUtilities.GetToken(out token, out expires);
				return token;
			}
		}

		/// <summary>True when calls of the online services carry the token.</summary>
		public bool UseToken
		{
			get { return !OnlineTasksUseAltURL || OnlineTasksAltURLRequiresToken; }
		}
	}
}
