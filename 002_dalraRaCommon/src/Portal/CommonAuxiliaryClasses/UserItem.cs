
/*
 * Data of one portal item, read from the JSON answers of Connection.Search and the content
 * listings.
 */
using System.Collections.Generic;

namespace dalraRa.Common.Portal.CommonAuxiliaryClasses
{
	/// <summary>An item of the portal.</summary>
	public class UserItem
	{
		public string id { get; set; }
		public string owner { get; set; }
		public string type { get; set; }
		public string[] typeKeywords { get; set; }
		public string title { get; set; }
		/// <summary>
		/// DownloadUserItemAsync names its file by this; when it is empty, it uses the item ID.
		/// </summary>
		public string name { get; set; }
		public Dictionary<string, string> properties { get; set; }
	}
}
