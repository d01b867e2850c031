// Stand-in for the portal and the online report service (stubs/PortalServer, see README): the
// portal's content in memory: the items of every user with their folders, sharing and resources,
// and the search over them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace PortalServer
{
	internal class ItemStore
	{
		private readonly object m_lock = new object();
		private readonly List<Item> m_items = new List<Item>();
		private readonly List<Folder> m_folders = new List<Folder>();

		/// <summary>A new item of the user from the fields of an addItem request; a file field is its data.</summary>
		public Item Add(string owner, string folderID, FormData form)
		{
			var item = new Item
			{
				Id = Guid.NewGuid().ToString("N"),
				Owner = owner,
				Folder = string.IsNullOrEmpty(folderID) ? null : GetFolder(owner, folderID).Id,
				Title = form["title"],
				Type = form["type"],
				Description = form["description"],
				TypeKeywords = Split(form["typeKeywords"]),
				Tags = Split(form["tags"] ?? form["tag"]),
				Properties = ReadProperties(form["properties"]),
			};
			KeyValuePair<string, byte[]> file;
			if (form.Files.TryGetValue("file", out file))
			{
				item.Name = file.Key;
				item.Data = file.Value;
			}
			if (string.IsNullOrEmpty(item.Title) || string.IsNullOrEmpty(item.Type))
				throw new PortalException(400, "An item needs a title and a type.");
			lock (m_lock)
				m_items.Add(item);
			return item;
		}

		/// <summary>The item, when the user may see it: the owner's own items and those shared with everyone or the organization.</summary>
		public Item Get(string id, string user)
		{
			Item item;
			lock (m_lock)
				item = m_items.FirstOrDefault(x => x.Id == id);
			if (item == null || !item.VisibleTo(user))
				throw new PortalException(400, "Item does not exist or is inaccessible.");
			return item;
		}

		/// <summary>The item, when the user owns it.</summary>
		public Item GetOwned(string id, string user)
		{
			Item item = Get(id, user);
			if (item.Owner != user)
				throw new PortalException(403, "You do not have permissions to access this resource or perform this operation.");
			return item;
		}

		/// <summary>
		/// The items that the user may see and that every term of the query keeps: field:value with the
		/// fields id, owner, type, title (a part of it) and typekeywords (words, or "(a NOT b)").
		/// </summary>
		public List<Item> Search(string query, string user, string sortField, bool descending)
		{
			var terms = Regex.Matches(query ?? "", "(\\w+):(\"[^\"]*\"|\\([^)]*\\)|\\S+)").Cast<Match>()
				.Select(m => new KeyValuePair<string, string>(m.Groups[1].Value.ToLowerInvariant(), m.Groups[2].Value)).ToList();
			List<Item> found;
			lock (m_lock)
				found = m_items.Where(item => item.VisibleTo(user) && terms.All(term => Matches(item, term.Key, term.Value))).ToList();
			Func<Item, string> key = sortField == "owner" ? (Func<Item, string>)(x => x.Owner) : x => x.Title;
			return (descending ? found.OrderByDescending(key, StringComparer.OrdinalIgnoreCase) : found.OrderBy(key, StringComparer.OrdinalIgnoreCase)).ToList();
		}

		public List<Folder> Folders(string user)
		{
			lock (m_lock)
				return m_folders.Where(x => x.Owner == user).ToList();
		}

		/// <summary>The user's items in the folder; in the root for no folder.</summary>
		public List<Item> ItemsIn(string user, string folderID)
		{
			string folder = folderID == null ? null : GetFolder(user, folderID).Id;
			lock (m_lock)
				return m_items.Where(x => x.Owner == user && x.Folder == folder).ToList();
		}

		public Folder CreateFolder(string user, string title)
		{
			lock (m_lock)
			{
				if (string.IsNullOrEmpty(title) || m_folders.Any(x => x.Owner == user && x.Title == title))
					throw new PortalException(400, "Folder title '" + title + "' is empty or not available.");
				var folder = new Folder { Id = Guid.NewGuid().ToString("N"), Title = title, Owner = user };
				m_folders.Add(folder);
				return folder;
			}
		}

		/// <summary>Moves the item into the folder; "/" or nothing is the root.</summary>
		public void Move(Item item, string folderID)
		{
			item.Folder = string.IsNullOrEmpty(folderID) || folderID == "/" ? null : GetFolder(item.Owner, folderID).Id;
		}

		/// <summary>Adds a file as a resource; an archive is unpacked into one resource per file.</summary>
		public void AddResources(Item item, string fileName, byte[] data, bool archive)
		{
			lock (m_lock)
			{
				if (!archive)
				{
					item.Resources[fileName] = data;
					return;
				}
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.Length > 0))
						using (var stream = entry.Open())
						using (var buffer = new MemoryStream())
						{
							stream.CopyTo(buffer);
							item.Resources[entry.FullName.Replace('\\', '/')] = buffer.ToArray();
						}
			}
		}

		private Folder GetFolder(string user, string folderID)
		{
			lock (m_lock)
			{
				Folder folder = m_folders.FirstOrDefault(x => x.Owner == user && (x.Id == folderID || x.Title == folderID));
				if (folder == null)
					throw new PortalException(400, "Folder not found.");
				return folder;
			}
		}

		private static bool Matches(Item item, string field, string value)
		{
			string text = value.Trim('"');
			switch (field)
			{
				case "id": return item.Id == text;
				case "owner": return string.Equals(item.Owner, text, StringComparison.OrdinalIgnoreCase);
				case "type": return string.Equals(item.Type, text, StringComparison.OrdinalIgnoreCase);
				case "title": return item.Title.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
				case "typekeywords":
					bool negate = false;
					foreach (string word in value.Trim('(', ')', '"').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
					{
						if (word == "NOT" || word == "AND")
						{
							negate |= word == "NOT";
							continue;
						}
						if (item.TypeKeywords.Contains(word, StringComparer.OrdinalIgnoreCase) == negate)
							return false;
						negate = false;
					}
					return true;
				default:
					throw new PortalException(400, "Search field '" + field + "' is not supported.");
			}
		}

		private static string[] Split(string list)
		{
			return (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
		}

		/// <summary>The item's properties (a JSON object) with every value as text.</summary>
		private static Dictionary<string, string> ReadProperties(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			var values = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
			return values.ToDictionary(x => x.Key, x => Convert.ToString(x.Value, CultureInfo.InvariantCulture));
		}

		internal class Folder
		{
			public string Id, Title, Owner;

			public Dictionary<string, object> ToJson()
			{
				return new Dictionary<string, object> { { "id", Id }, { "title", Title }, { "username", Owner } };
			}
		}

		internal class Item
		{
			public string Id, Owner, Folder, Title, Type, Name, Description;
			public string[] TypeKeywords, Tags;
			public Dictionary<string, string> Properties;
			public byte[] Data;
			public bool Everyone, Organization;
			public string[] Groups = new string[0];
			public readonly Dictionary<string, byte[]> Resources = new Dictionary<string, byte[]>();

			public bool VisibleTo(string user)
			{
				return Owner == user || Everyone || Organization;
			}

			public Dictionary<string, object> ToJson()
			{
				return new Dictionary<string, object>
				{
					{ "id", Id }, { "owner", Owner }, { "ownerFolder", Folder }, { "title", Title }, { "type", Type },
					{ "name", Name }, { "description", Description }, { "typeKeywords", TypeKeywords }, { "tags", Tags },
					{ "properties", Properties },
					{ "access", Everyone ? "public" : Organization ? "org" : Groups.Length > 0 ? "shared" : "private" },
				};
			}
		}
	}
}
