// Stand-in for the portal and the online report service (stubs/PortalServer, see README): the
// parameters of a request, from its query string and its form body (url-encoded or multipart).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace PortalServer
{
	/// <summary>The fields and uploaded files of a request.</summary>
	internal class FormData
	{
		public readonly NameValueCollection Fields = new NameValueCollection();
		/// <summary>Uploaded files by field name: their file name and bytes.</summary>
		public readonly Dictionary<string, KeyValuePair<string, byte[]>> Files = new Dictionary<string, KeyValuePair<string, byte[]>>();

		public string this[string name] { get { return Fields[name]; } }

		public static FormData Read(HttpListenerRequest request)
		{
			var form = new FormData();
			form.AddEncoded(request.Url.Query.TrimStart('?'));
			byte[] body;
			using (var buffer = new MemoryStream())
			{
				request.InputStream.CopyTo(buffer);
				body = buffer.ToArray();
			}
			string type = request.ContentType ?? "";
			Match boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && boundary.Success)
				form.AddMultipart(body, boundary.Groups[1].Value);
			else
				form.AddEncoded(Encoding.UTF8.GetString(body));
			return form;
		}

		private void AddEncoded(string text)
		{
			foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = pair.IndexOf('=');
				string name = equals < 0 ? pair : pair.Substring(0, equals);
				Fields[WebUtility.UrlDecode(name)] = equals < 0 ? "" : WebUtility.UrlDecode(pair.Substring(equals + 1));
			}
		}

		private void AddMultipart(byte[] body, string boundary)
		{
			byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
			byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
			int position = IndexOf(body, delimiter, 0);
			while (position >= 0)
			{
				int start = position + delimiter.Length;
				if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
					break;
				int headersEnd = IndexOf(body, headerEnd, start);
				int next = IndexOf(body, delimiter, headersEnd);
				if (headersEnd < 0 || next < 0)
					throw new InvalidDataException("Malformed multipart body.");
				string headers = Encoding.UTF8.GetString(body, start, headersEnd - start);
				var data = new byte[next - 2 - (headersEnd + 4)];
				Array.Copy(body, headersEnd + 4, data, 0, data.Length);
				string name = Regex.Match(headers, "[;\\s]name=\"?([^\";\\r\\n]*)").Groups[1].Value;
				Match fileName = Regex.Match(headers, "[;\\s]filename=\"?([^\";\\r\\n]*)");
				if (fileName.Success)
					Files[name] = new KeyValuePair<string, byte[]>(fileName.Groups[1].Value, data);
				else
					Fields[name] = Encoding.UTF8.GetString(data);
				position = next;
			}
		}

		private static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for (int i = Math.Max(from, 0); i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
					j++;
				if (j == pattern.Length)
					return i;
			}
			return -1;
		}
	}
}
