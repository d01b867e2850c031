
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using dalraRa.BAOClient;
using dalraRa.ReportTemplates;

namespace dalraRa.Common.Portal
{
	/// <summary>Helpers of the portal.</summary>
	public static class PortalUtilities
	{
		/// <summary>The ID of the signed-in user's folder of the title; the folder is made when there is none.</summary>
		public static async Task<string> GetFolderIDAsync(string title)
		{
			Content.Folder folder = (await Content.UserContentAsync(null).ConfigureAwait(false)).folders.FirstOrDefault(x => x.title == title);
			if (folder != null)
				return folder.id;
			var parameters = Connection.CreateParameters();
			parameters.Add("title", title);
			return Json.Deserialize<FolderResult>(await Connection.GetResponseAsync(Content.UserUri("createFolder"), parameters).ConfigureAwait(false)).folder.id;
		}

		/// <summary>
		/// The properties of a template's portal item as a flat JSON object of texts: the countries of
		/// its data collection (comma-separated), the hierarchy given, and its name, author, keywords,
		/// type and report type where set.
		/// </summary>
		public static string DCMetadataToSimpleJSON(FusionReportMeta meta, string hierarchyID)
		{
			var metadata = meta.Metadata;
			var properties = new Dictionary<string, string>
			{
				{ "countries", string.Join(",", metadata.Countries) },
				{ "hierarchy", hierarchyID },
				{ "name", metadata.Name },
				{ "author", metadata.Author },
				{ "keywords", metadata.Keywords },
				{ "type", metadata.Type },
				{ "reportType", metadata.ReportType },
			};
			return Json.Serialize(properties.Where(x => !string.IsNullOrEmpty(x.Value)).ToDictionary(x => x.Key, x => x.Value));
		}

		private class FolderResult
		{
			public Content.Folder folder { get; set; }
		}
	}
}
