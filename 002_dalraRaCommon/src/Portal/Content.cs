
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using dalraRa.ReportTemplates;

namespace dalraRa.Common.Portal
{
	/// <summary>The content of the signed-in user on the portal.</summary>
	public static class Content
	{
		public static Task<ItemResourcesResult> ItemResourcesAsync(string itemID) { throw NotYet(); }
		public static Task DownloadUserResourceAsync(string itemID, string folder, string resource) { throw NotYet(); }
		public static Task<string> DownloadUserItemAsync(string itemID, string folder) { throw NotYet(); }
		public static Task ShareItemAsItemOwnerAsync(string itemID, ShareParameters shareParameters) { throw NotYet(); }
		public static Task<UserContentResult> UserContentAsync(string folderID) { throw NotYet(); }
		public static Task<AddItemResult> AddItemAsync(NameValueCollection item, string folderID) { throw NotYet(); }
		public static Task MoveItemAsync(string itemID, string folderID) { throw NotYet(); }
		public static Task<SuccessResult> AddResourcesAsync(string path, bool archive, string itemID) { throw NotYet(); }
		public static Task RemoveResourcesAsync(string itemID) { throw NotYet(); }

		private static Exception NotYet()
		{
			return new NotImplementedException("The portal comes with the online reports.");
		}

		public class AddItemResult
		{
			public string id { get; set; }
		}

		public class SuccessResult
		{
			public bool success { get; set; }
		}

		public class ItemResourcesResult
		{
			public Resource[] resources { get; set; }
		}

		public class Resource
		{
			public string resource { get; set; }
		}

		public class UserContentResult
		{
			public CommonAuxiliaryClasses.UserItem[] items { get; set; }
		}
	}
}
