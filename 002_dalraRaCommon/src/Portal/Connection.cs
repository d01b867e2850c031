
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using dalraRa.Common.Portal.CommonAuxiliaryClasses;

namespace dalraRa.Common.Portal
{
	/// <summary>Requests to the portal.</summary>
	public static class Connection
	{
		public static Task<IList<UserItem>> Search(string query) { throw new NotImplementedException("The portal comes with the online reports."); }
		public static Task<string> GetResponseAsync(Uri uri, NameValueCollection parameters) { throw new NotImplementedException("The portal comes with the online reports."); }
	}
}
