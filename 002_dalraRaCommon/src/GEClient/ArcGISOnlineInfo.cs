
using System;

namespace dalraRa.Common.GEClient.ArcGISOnline
{
	/// <summary>How the online services are reached: their address and token.</summary>
	public class ArcGISOnlineInfo
	{
		public bool OnlineTasksUseAltURL { get { throw NotYet(); } }
		public bool OnlineTasksAltURLRequiresToken { get { throw NotYet(); } }
		public string Token { get { throw NotYet(); } }
		public bool UseToken { get { throw NotYet(); } }

		private static Exception NotYet()
		{
			return new NotImplementedException("Online reports come with their issue.");
		}
	}
}
