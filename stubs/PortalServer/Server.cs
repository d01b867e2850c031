// Stand-in for the portal and the online report service (stubs/PortalServer, see README): a loopback
// HTTP server that answers the REST calls of the portal and report clients (dalraRa.Common.Portal,
// dalraRa.Common.GEClient, dalraRa.BAOClient) from what it is given and what it stores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace PortalServer
{
	/// <summary>
	/// The portal's REST interface under sharing/rest/ and the report service under Geoenrichment/
	/// and StandardGeographyQuery/, at one address http://127.0.0.1:port/. Sign-in is a plain
	/// stand-in: generateToken gives a token to any user name, and the portal's calls need one.
	/// Errors are answered as the portal does, {"error":{"code":...,"message":...}}.
	/// </summary>
	public class Server : IDisposable
	{
		private readonly HttpListener m_listener = new HttpListener();
		private readonly ItemStore m_items = new ItemStore();
		private readonly ReportService m_reports;
		private readonly Dictionary<string, string> m_users = new Dictionary<string, string>();
		private readonly JavaScriptSerializer m_json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

		/// <summary>Starts a server whose standard report templates are in the folder; port 0 takes a free port.</summary>
		public Server(string templatesFolder, int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port + "/";
			m_reports = new ReportService(Path.GetFullPath(templatesFolder), m_items);
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			Task.Run(Listen);
		}

		public string Url { get; private set; }

		public void Dispose()
		{
			m_listener.Close();
		}

		private async Task Listen()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception) when (!m_listener.IsListening)
				{
					return;
				}
				_ = Task.Run(() => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			object reply;
			try
			{
				string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
				reply = Route(path, FormData.Read(context.Request));
			}
			catch (PortalException e)
			{
				reply = Error(e.Code, e.Message);
			}
			catch (Exception e)
			{
				reply = Error(500, e.GetType().Name + ": " + e.Message);
			}
			byte[] bytes = reply as byte[];
			string text = reply as string;
			context.Response.ContentType = bytes != null ? "application/octet-stream" : text != null ? "text/xml; charset=utf-8" : "application/json; charset=utf-8";
			bytes = bytes ?? Encoding.UTF8.GetBytes(text ?? m_json.Serialize(reply));
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		private object Route(string[] path, FormData form)
		{
			if (Is(path, "Geoenrichment", "Reports") && path.Length == 3)
				return m_reports.ListReports(path[2]);
			if (Is(path, "Geoenrichment", "Reports") && path.Length == 5 && path[4] == "content")
				return m_reports.Content(path[2], path[3]);
			if (Is(path, "Geoenrichment", "CreateReport"))
				return m_reports.CreateReport(form, UserOf);
			if (Is(path, "StandardGeographyQuery", "execute"))
				return m_reports.QueryStandardGeography(form);
			if (!Is(path, "sharing", "rest"))
				throw new PortalException(404, "Not found.");
			string[] rest = path.Skip(2).ToArray();
			if (Is(rest, "generateToken"))
				return GenerateToken(form);
			string user = UserOf(form["token"]);
			if (user == null)
				throw new PortalException(498, "Invalid token.");
			if (Is(rest, "community", "self"))
				return new Dictionary<string, object> { { "username", user }, { "fullName", user }, { "level", "2" }, { "role", "org_publisher" } };
			if (Is(rest, "search"))
				return Search(form, user);
			if (Is(rest, "content", "items") && rest.Length > 2)
				return Item(m_items.Get(rest[2], user), rest.Skip(3).ToArray());
			if (Is(rest, "content", "users") && rest.Length > 2)
			{
				if (rest[2] != user)
					throw new PortalException(403, "You do not have permissions to access this resource or perform this operation.");
				return UserContent(user, rest.Skip(3).ToArray(), form);
			}
			throw new PortalException(404, "Not found.");
		}

		private Dictionary<string, object> GenerateToken(FormData form)
		{
			if (string.IsNullOrEmpty(form["username"]))
				throw new PortalException(400, "Unable to generate token: no user name.");
			// Only the user name is read and no password is checked, unlike the portal, which
			// refuses wrong credentials; the token is also kept with no expiry, so the expires
			// value sent back is never enforced here, whereas the portal rejects expired tokens.
			string token = Guid.NewGuid().ToString("N");
			lock (m_users)
				m_users[token] = form["username"];
			int minutes;
			if (!int.TryParse(form["expiration"], out minutes))
				minutes = 60;
			long expires = (long)(DateTime.UtcNow.AddMinutes(minutes) - new DateTime(1970, 1, 1)).TotalMilliseconds;
			return new Dictionary<string, object> { { "token", token }, { "expires", expires }, { "ssl", false } };
		}

		private string UserOf(string token)
		{
			string user;
			lock (m_users)
				return token != null && m_users.TryGetValue(token, out user) ? user : null;
		}

		private Dictionary<string, object> Search(FormData form, string user)
		{
			int start, num;
			if (!int.TryParse(form["start"], out start) || start < 1)
				start = 1;
			if (!int.TryParse(form["num"], out num) || num < 1)
				num = 10;
			var found = m_items.Search(form["q"], user, form["sortField"], form["sortOrder"] == "desc");
			var page = found.Skip(start - 1).Take(num).Select(x => x.ToJson()).ToArray();
			return new Dictionary<string, object>
			{
				{ "query", form["q"] }, { "total", found.Count }, { "start", start }, { "num", page.Length },
				{ "nextStart", start - 1 + num < found.Count ? start + num : -1 }, { "results", page },
			};
		}

		/// <summary>content/items/{id}[/data | /resources[/{name}]]</summary>
		private object Item(ItemStore.Item item, string[] rest)
		{
			if (rest.Length == 0)
				return item.ToJson();
			if (Is(rest, "data"))
			{
				if (item.Data == null)
					throw new PortalException(400, "Item '" + item.Title + "' has no data.");
				return item.Data;
			}
			if (Is(rest, "resources") && rest.Length == 1)
				return new Dictionary<string, object>
				{
					{ "total", item.Resources.Count },
					{ "resources", item.Resources.Select(r => new Dictionary<string, object> { { "resource", r.Key }, { "size", r.Value.Length } }).ToArray() },
				};
			byte[] resource;
			if (Is(rest, "resources") && item.Resources.TryGetValue(string.Join("/", rest.Skip(1)), out resource))
				return resource;
			throw new PortalException(404, "Resource not found.");
		}

		/// <summary>content/users/{user}[/{folder}][/createFolder | /addItem | /items/{id}/{operation}]</summary>
		private object UserContent(string user, string[] rest, FormData form)
		{
			int items = Array.IndexOf(rest, "items");
			if (items >= 0 && rest.Length == items + 3)
				return ItemOperation(m_items.GetOwned(rest[items + 1], user), rest[items + 2], form);
			string operation = rest.Length > 0 && (rest.Last() == "createFolder" || rest.Last() == "addItem") ? rest.Last() : null;
			string folder = rest.Length > (operation == null ? 0 : 1) ? rest[0] : null;
			if (operation == "createFolder")
				return new Dictionary<string, object> { { "success", true }, { "folder", m_items.CreateFolder(user, form["title"]).ToJson() } };
			if (operation == "addItem")
			{
				ItemStore.Item item = m_items.Add(user, folder, form);
				return new Dictionary<string, object> { { "success", true }, { "id", item.Id }, { "folder", item.Folder } };
			}
			var content = new Dictionary<string, object>
			{
				{ "username", user },
				{ "items", m_items.ItemsIn(user, folder).Select(x => x.ToJson()).ToArray() },
			};
			if (folder == null)
				content["folders"] = m_items.Folders(user).Select(x => x.ToJson()).ToArray();
			return content;
		}

		private object ItemOperation(ItemStore.Item item, string operation, FormData form)
		{
			switch (operation)
			{
				case "move":
					m_items.Move(item, form["folder"]);
					break;
				case "share":
					item.Everyone = IsTrue(form["everyone"]);
					item.Organization = IsTrue(form["org"]);
					item.Groups = (form["groups"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					// notSharedWith is always empty here, while the portal lists the groups it
					// could not share the item with.
					return new Dictionary<string, object> { { "itemId", item.Id }, { "notSharedWith", new string[0] } };
				case "addResources":
					KeyValuePair<string, byte[]> file;
					if (!form.Files.TryGetValue("file", out file))
						throw new PortalException(400, "No file given.");
					m_items.AddResources(item, file.Key, file.Value, IsTrue(form["archive"]));
					break;
				case "removeResources":
					if (IsTrue(form["deleteAll"]))
						item.Resources.Clear();
					else if (!item.Resources.Remove(form["resource"] ?? ""))
						throw new PortalException(404, "Resource not found.");
					break;
				default:
					throw new PortalException(404, "Not found.");
			}
			return new Dictionary<string, object> { { "success", true }, { "itemId", item.Id }, { "folder", item.Folder } };
		}

		private static bool IsTrue(string value)
		{
			return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}

		private static bool Is(string[] path, params string[] prefix)
		{
			return path.Length >= prefix.Length && prefix.Select((p, i) => string.Equals(path[i], p, StringComparison.OrdinalIgnoreCase)).All(x => x);
		}

		private static Dictionary<string, object> Error(int code, string message)
		{
			return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "code", code }, { "message", message } } } };
		}
	}
}
