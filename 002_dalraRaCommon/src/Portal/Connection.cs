
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using dalraRa.BAOClient;
using dalraRa.Common.Portal.CommonAuxiliaryClasses;

namespace dalraRa.Common.Portal
{
	/// <summary>
	/// Requests to the portal at AGOUtilities.Portal, whose REST interface lies under sharing/rest/.
	/// Parameters are posted as a form; an answer {"error":{"code":...,"message":...}} throws a
	/// BAException with the portal's message.
	/// </summary>
	public static class Connection
	{
		private const int PageSize = 100;

		private static readonly HttpClient s_client = new HttpClient();

		/// <summary>The items that the query finds, sorted by title; read in pages of 100.</summary>
		public static async Task<IList<UserItem>> Search(string query)
		{
			var result = new List<UserItem>();
			for (int start = 1; start > 0; )
			{
				NameValueCollection parameters = CreateParameters();
				parameters.Add("q", query);
				parameters.Add("num", PageSize.ToString());
				parameters.Add("start", start.ToString());
				parameters.Add("sortField", "title");
				parameters.Add("sortOrder", "asc");
				var page = Json.Deserialize<SearchResult>(await GetResponseAsync(GetUri("search"), parameters).ConfigureAwait(false));
				result.AddRange(page.results);
				start = page.nextStart;
			}
			return result;
		}

		/// <summary>Posts the parameters to the address and gives the answer as text.</summary>
		public static async Task<string> GetResponseAsync(Uri uri, NameValueCollection parameters)
		{
			return Encoding.UTF8.GetString(await GetBytesAsync(uri, parameters).ConfigureAwait(false));
		}

		/// <summary>Posts the parameters to the address and gives the answer as bytes (a file).</summary>
		internal static Task<byte[]> GetBytesAsync(Uri uri, NameValueCollection parameters)
		{
			// Values are encoded here: FormUrlEncodedContent refuses long values (boundaries as JSON).
			string body = string.Join("&", parameters.AllKeys.Select(key => WebUtility.UrlEncode(key) + "=" + WebUtility.UrlEncode(parameters[key] ?? "")));
			return PostAsync(uri, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded"));
		}

		/// <summary>Posts the parameters and the file (in the field "file"; none for null) as a multipart form.</summary>
		internal static async Task<string> PostFileAsync(Uri uri, NameValueCollection parameters, string filePath)
		{
			var form = new MultipartFormDataContent();
			foreach (string key in parameters.AllKeys)
				form.Add(new StringContent(parameters[key] ?? ""), key);
			if (filePath != null)
				form.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), "file", Path.GetFileName(filePath));
			return Encoding.UTF8.GetString(await PostAsync(uri, form).ConfigureAwait(false));
		}

		/// <summary>The address of a call of the portal's REST interface, e.g. "search".</summary>
		internal static Uri GetUri(string path)
		{
			return new Uri(new Uri(WithSlash(AGOUtilities.Portal)), "sharing/rest/" + path);
		}

		/// <summary>f=json and the token of the signed-in user.</summary>
		internal static NameValueCollection CreateParameters()
		{
			string token, expires;
			AGOUtilities.GetToken(out token, out expires);
			return new NameValueCollection { { "f", "json" }, { "token", token } };
		}

		/// <summary>
		/// The full path of a file in the folder; a name that leads out of it (..\x, a rooted path)
		/// throws. An empty folder is the current one.
		/// </summary>
		internal static string GetPathInFolder(string folder, string name)
		{
			string baseDir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			string fullPath = Path.GetFullPath(Path.Combine(baseDir, name));
			if (!fullPath.StartsWith(WithSlash(baseDir, Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
				throw new InvalidDataException("Invalid file name: " + name);
			return fullPath;
		}

		internal static string WithSlash(string address, char slash = '/')
		{
			if (string.IsNullOrEmpty(address))
				throw new BAException("No address is set for the portal or the report service (global properties Portal, GeoenrichmentUrl).");
			return address[address.Length - 1] == slash ? address : address + slash;
		}

		/// <summary>Posts the content; an error that the server answers in JSON throws.</summary>
		private static async Task<byte[]> PostAsync(Uri uri, HttpContent content)
		{
			using (content)
			using (HttpResponseMessage response = await s_client.PostAsync(uri, content).ConfigureAwait(false))
			{
				byte[] answer = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				string type = response.Content.Headers.ContentType == null ? "" : response.Content.Headers.ContentType.MediaType;
				if (type.Contains("json") || type.StartsWith("text/"))
					CheckForError(Encoding.UTF8.GetString(answer), uri);
				response.EnsureSuccessStatusCode();
				return answer;
			}
		}

		private static void CheckForError(string answer, Uri uri)
		{
			if (!answer.TrimStart().StartsWith("{"))
				return;
			var error = Json.Deserialize<ErrorResult>(answer).error;
			if (error != null)
				throw new BAException(string.Format("{0} ({1}, code {2})", error.message, uri.AbsolutePath, error.code));
		}

		private class SearchResult
		{
			public int total { get; set; }
			public int nextStart { get; set; }
			public UserItem[] results { get; set; }
		}

		private class ErrorResult
		{
			public ErrorInfo error { get; set; }
		}

		private class ErrorInfo
		{
			public int code { get; set; }
			public string message { get; set; }
		}
	}
}
