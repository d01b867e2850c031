
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dalraRa.BAOClient;
using dalraRa.ReportTemplates;

namespace dalraRa.Common.Portal
{
	/// <summary>
	/// The content of the portal: items, their resources and data, and the signed-in user's
	/// folders (sharing/rest/content/).
	/// </summary>
	public static class Content
	{
		/// <summary>The names of the item's resources.</summary>
		public static async Task<ItemResourcesResult> ItemResourcesAsync(string itemID)
		{
			return Json.Deserialize<ItemResourcesResult>(await Connection.GetResponseAsync(ItemUri(itemID, "resources"), Connection.CreateParameters()).ConfigureAwait(false));
		}

		/// <summary>Writes the item's resource into the folder under its name.</summary>
		public static async Task DownloadUserResourceAsync(string itemID, string folder, string resource)
		{
			string path = Connection.GetPathInFolder(folder, resource);
			byte[] data = await Connection.GetBytesAsync(ItemUri(itemID, "resources/" + string.Join("/", resource.Split('/').Select(Uri.EscapeDataString))), Connection.CreateParameters()).ConfigureAwait(false);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, data);
		}

		/// <summary>Writes the item's data into the folder under the item's name; gives the file's path.</summary>
		public static async Task<string> DownloadUserItemAsync(string itemID, string folder)
		{
			var item = Json.Deserialize<CommonAuxiliaryClasses.UserItem>(await Connection.GetResponseAsync(ItemUri(itemID, ""), Connection.CreateParameters()).ConfigureAwait(false));
			string path = Connection.GetPathInFolder(folder, string.IsNullOrEmpty(item.name) ? itemID : item.name);
			File.WriteAllBytes(path, await Connection.GetBytesAsync(ItemUri(itemID, "data"), Connection.CreateParameters()).ConfigureAwait(false));
			return path;
		}

		/// <summary>Shares the signed-in user's item with everyone, the organization and the groups given (and no others).</summary>
		public static async Task ShareItemAsItemOwnerAsync(string itemID, ShareParameters shareParameters)
		{
			NameValueCollection parameters = Connection.CreateParameters();
			parameters.Add("everyone", shareParameters.WithEveryone.ToString().ToLowerInvariant());
			parameters.Add("org", shareParameters.WithOrganization.ToString().ToLowerInvariant());
			parameters.Add("groups", string.Join(",", shareParameters.WithGroups));
			await Connection.GetResponseAsync(UserItemUri(itemID, "share"), parameters).ConfigureAwait(false);
		}

		/// <summary>The items and, for the root (null), the folders of the signed-in user.</summary>
		public static async Task<UserContentResult> UserContentAsync(string folderID)
		{
			return Json.Deserialize<UserContentResult>(await Connection.GetResponseAsync(UserUri(folderID ?? ""), Connection.CreateParameters()).ConfigureAwait(false));
		}

		/// <summary>A new item of the signed-in user with the fields given (title, type, typeKeywords, properties, ...), in the folder or the root.</summary>
		public static async Task<AddItemResult> AddItemAsync(NameValueCollection item, string folderID)
		{
			NameValueCollection parameters = Connection.CreateParameters();
			parameters.Add(item);
			string path = string.IsNullOrEmpty(folderID) ? "addItem" : folderID + "/addItem";
			return Json.Deserialize<AddItemResult>(await Connection.PostFileAsync(UserUri(path), parameters, null).ConfigureAwait(false));
		}

		/// <summary>Moves the signed-in user's item into the folder.</summary>
		public static async Task MoveItemAsync(string itemID, string folderID)
		{
			NameValueCollection parameters = Connection.CreateParameters();
			parameters.Add("folder", folderID);
			await Connection.GetResponseAsync(UserItemUri(itemID, "move"), parameters).ConfigureAwait(false);
		}

		/// <summary>Adds the file to the item's resources; an archive is unpacked there, one resource per file.</summary>
		public static async Task<SuccessResult> AddResourcesAsync(string path, bool archive, string itemID)
		{
			NameValueCollection parameters = Connection.CreateParameters();
			parameters.Add("archive", archive.ToString().ToLowerInvariant());
			return Json.Deserialize<SuccessResult>(await Connection.PostFileAsync(UserItemUri(itemID, "addResources"), parameters, path).ConfigureAwait(false));
		}

		/// <summary>Removes all resources of the item.</summary>
		public static async Task RemoveResourcesAsync(string itemID)
		{
			NameValueCollection parameters = Connection.CreateParameters();
			parameters.Add("deleteAll", "true");
			await Connection.GetResponseAsync(UserItemUri(itemID, "removeResources"), parameters).ConfigureAwait(false);
		}

		/// <summary>content/users/{user}/{path}</summary>
		internal static Uri UserUri(string path)
		{
			return Connection.GetUri("content/users/" + Uri.EscapeDataString(AGOUtilities.AGOUserName) + "/" + path);
		}

		private static Uri ItemUri(string itemID, string path)
		{
			return Connection.GetUri("content/items/" + Uri.EscapeDataString(itemID) + "/" + path);
		}

		private static Uri UserItemUri(string itemID, string operation)
		{
			return UserUri("items/" + Uri.EscapeDataString(itemID) + "/" + operation);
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
			public Folder[] folders { get; set; }
		}

		public class Folder
		{
			public string id { get; set; }
			public string title { get; set; }
		}
	}
}
