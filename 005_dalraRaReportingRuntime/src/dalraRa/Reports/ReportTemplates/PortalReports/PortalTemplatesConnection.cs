/*
 * Lists, downloads, uploads and updates report templates on an ArcGIS portal and the GeoEnrichment
 * service. PortalTemplatesConnection reads the sign-in token and user name when it is built. It
 * then builds request parameters, searches shared "Report Template" items, lists a country's
 * standard templates and unpacks a standard template's XML into files. PortalSharingService
 * implements ISharingService on top of it and the Content helpers. It downloads item resources
 * into temporary folders, and it uploads a template by saving it, zipping it, adding an item,
 * moving that item into the "Report Templates" folder and attaching the zip. PortalTemplateHeader
 * pairs a portal item with the header built from it.
 */
using dalraRa.Common;
using dalraRa.Common.GEClient;
using dalraRa.Common.GEClient.ArcGISOnline;
using dalraRa.Common.Portal;
using dalraRa.Common.Portal.CommonAuxiliaryClasses;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Content = dalraRa.Common.Portal.Content;

namespace dalraRa.Reports.ReportTemplates.PortalReports
{
	public class PortalTemplatesConnection
	{
		public const string TEMPLATES_FOLDER = "Report Templates";

		private readonly string _token;

		private readonly string _userName;

		/// <summary>
		/// Throws when no one is signed in; the token is read once here, so each connection keeps
		/// the token it got at construction.
		/// </summary>
		public PortalTemplatesConnection()
		{
			if (!AGOUtilities.SignedIn)
			{
				throw new Exception("Not signed in");
			}
			AGOUtilities.GetToken(out _token, out _);
			_userName = AGOUtilities.AGOUserName;
		}

		/// <summary>
		/// For example, CreateCommonGEParameters("xml") yields f=xml, plus token when
		/// ArcGISOnlineInfo.UseToken is true.
		/// </summary>
		public NameValueCollection CreateCommonGEParameters(string format = "json")
		{
			ArcGISOnlineInfo arcGISOnlineInfo = new ArcGISOnlineInfo();
			NameValueCollection nameValueCollection = new NameValueCollection
			{
				{ "f", format }
			};
			if (arcGISOnlineInfo.UseToken)
			{
				nameValueCollection.Add("token", _token);
			}
			return nameValueCollection;
		}

		public async Task<string> GetTemplatesFolderIDAsync()
		{
			return await PortalUtilities.GetFolderIDAsync("Report Templates").ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<IList<UserItem>> GetSharedReportTemplatesAsync(SearchParameters sParams = default(SearchParameters))
		{
			// When infographic reports are not supported, the keyword clause excludes
			// single-infographic web reports.
			NameValueCollection searchQuery = new NameValueCollection
			{
				{
					"type",
					"\"Report Template\""
				},
				{
					"typekeywords",
					Geoenrichment.IsRunningInfographicReportsSupported ? "esriWebReport" : "(esriWebReport NOT esriWebSingleInfographic)"
				}
			};
			if (!string.IsNullOrEmpty(sParams?.Owner))
			{
				searchQuery.Add("owner", sParams.Owner);
			}
			// Keys are joined in insertion order as key:value terms separated by spaces, e.g.
			// type:"Report Template" typekeywords:esriWebReport owner:someone.
			IList<UserItem> obj = await Connection.Search(string.Join(" ", from key in searchQuery.AllKeys
				select key + ":" + searchQuery[key])).ConfigureAwait(continueOnCapturedContext: false);
			List<UserItem> list = new List<UserItem>();
			foreach (UserItem item in obj)
			{
				// Items without properties are dropped. When infographic reports are not
				// supported, items whose isGraphicReport property is exactly "true" are dropped as
				// well.
				if (item.properties != null && (Geoenrichment.IsRunningInfographicReportsSupported || !item.properties.ContainsKey("isGraphicReport") || !(item.properties["isGraphicReport"] == "true")))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// The trailing slash matters because new Uri(base, relative) replaces the last path
		/// segment of a base that lacks one. For example, ".../rest" combined with
		/// "Geoenrichment/Reports/US" would lose "rest".
		/// </summary>
		private static Uri GEUri
		{
			get
			{
				string text = Geoenrichment.Domain;
				if (!text.EndsWith("/"))
				{
					text += "/";
				}
				return new Uri(text);
			}
		}

		public async Task<IEnumerable<TemplateHeader>> GetStandardReportTemplatesAsync(CountryInfo country, GEHierarchy hierarchy = null)
		{
			ReportsResult reportsResult = dalraRa.BAOClient.Json.Deserialize<ReportsResult>(await Connection.GetResponseAsync(new Uri(GEUri, "Geoenrichment/Reports/" + country.id), CreateCommonGEParameters()).ConfigureAwait(continueOnCapturedContext: false));
			// Keeps only standard and multi-column templates. When a hierarchy is given, it also
			// keeps only those whose hierarchy matches its id, ignoring case. The first category
			// becomes the header's category.
			return from reportItem in reportsResult.reports
				select new
				{
					reportItem,
					meta = reportItem.metadata
				} into a
				where a.meta.type == "esriReportTemplateStandard" || a.meta.type == "esriReportTemplateMultiColumn"
				where (object)hierarchy == null || string.Compare(a.meta.hierarchy, hierarchy.id, ignoreCase: true) == 0
				select new TemplateHeader(a.reportItem.reportID, a.meta.type, a.meta.categories.First(), a.meta.title);
		}

		public async Task OpenStandardReportTemplateAsync(TemplateId id, string folder, CountryInfo country)
		{
			// Asks for the template content as XML. It writes the first DataCollection element to
			// metadata.xml and the first HTMLextReport element to report.xml, then decodes each
			// ReportImage's base64 "image" attribute into a file named by its "name" attribute.
			XDocument xDocument = XDocument.Parse(await Connection.GetResponseAsync(new Uri(GEUri, "Geoenrichment/Reports/" + country.id + "/" + id.Name + "/content"), CreateCommonGEParameters("xml")).ConfigureAwait(continueOnCapturedContext: false));
			xDocument.Root.Elements("DataCollection").First().Save(System.IO.Path.Combine(folder, "metadata.xml"));
			xDocument.Root.Elements("HTMLextReport").First().Save(System.IO.Path.Combine(folder, "report.xml"));
			foreach (XElement item in xDocument.Root.Elements("ReportImages").Descendants("ReportImage"))
			{
				byte[] bytes = Convert.FromBase64String(item.Attribute("image").Value);
				File.WriteAllBytes(GetPathInFolder(folder, item.Attribute("name").Value), bytes);
			}
		}

		/// <summary>
		/// Resolves name against folder, with an empty folder meaning the current directory, and
		/// rejects any result outside it. For example, folder C:\t with name ..\x.png resolves to
		/// C:\x.png, which does not start with "C:\t\" and throws InvalidDataException. The added
		/// separator keeps C:\t2\x.png from matching C:\t.
		/// </summary>
		private static string GetPathInFolder(string folder, string name)
		{
			string baseDir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, name));
			string prefix = baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + System.IO.Path.DirectorySeparatorChar;
			if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidDataException("Invalid report image name: " + name);
			}
			return fullPath;
		}

		/// <summary>
		/// Shapes for the JSON reports response; field names must match the response keys for the
		/// deserializer to fill them.
		/// </summary>
		public class ReportsResult
		{
			public ReportItem[] reports;
		}

		public class ReportItem
		{
			public string reportID;

			public ReportMetadata metadata;
		}

		public class ReportMetadata
		{
			public string name;

			public string[] categories;

			public string type;

			public string title;

			public string hierarchy;
		}
	}
	public class PortalTemplateHeader
	{
		public readonly UserItem portalItem;

		public readonly TemplateHeader templateHeader;

		public PortalTemplateHeader(UserItem userItem, TemplateHeader header)
		{
			portalItem = userItem;
			templateHeader = header;
		}
	}
	public class PortalSharingService : ISharingService
	{
		private readonly string _tempDir;

		private GEHierarchy _hierarchy;

		/// <summary>
		/// tempDir is the root for the download directories. The hierarchy, when not null, is
		/// written into uploaded item properties.
		/// </summary>
		public PortalSharingService(string tempDir, GEHierarchy hierarchy)
		{
			_tempDir = tempDir;
			_hierarchy = hierarchy;
		}

		public async Task<IEnumerable<TemplateHeader>> GetSharedTemplatesAsync(SearchParameters searchParams = default(SearchParameters), CancellationToken? cancellationToken = null)
		{
			return from x in await GetSharedPortalTemplatesAsync(searchParams, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)
				select x.templateHeader;
		}

		/// <summary>
		/// Each call builds a new connection, so it throws when signed out. A header is built from
		/// the item's id, type, owner and title.
		/// </summary>
		public async Task<IEnumerable<PortalTemplateHeader>> GetSharedPortalTemplatesAsync(SearchParameters searchParams = default(SearchParameters), CancellationToken? cancellationToken = null)
		{
			PortalTemplatesConnection connection = new PortalTemplatesConnection();
			IEnumerable<UserItem> templateReports = await connection.GetSharedReportTemplatesAsync(searchParams).ConfigureAwait(continueOnCapturedContext: false);
			return from x in templateReports
				select new PortalTemplateHeader(x, new TemplateHeader(x.id, x.type, x.owner, x.title));
		}

		/// <summary>
		/// Lists the item's resources and downloads all of them concurrently into a new temporary
		/// directory under _tempDir. It returns a container that reads that directory.
		/// </summary>
		public async Task<FileContainerHandle> OpenSharedTemplateAsync(TemplateId templateID, CancellationToken? cancellationToken = null)
		{
			IEnumerable<string> value = from res in (await Content.ItemResourcesAsync(templateID.Name).ConfigureAwait(continueOnCapturedContext: false)).resources
				select res.resource;
			TempDirectory tempDir = new TempDirectory(_tempDir);
			await Task.WhenAll((from resName in value
				select Content.DownloadUserResourceAsync(templateID.Name, tempDir.Path, resName)).ToArray()).ConfigureAwait(continueOnCapturedContext: false);
			return new DirectContainerHandle(new FileBasedFileContainer(tempDir.Path));
		}

		public async Task<FileContainerHandle> OpenSharedDataCollectionAsync(string dcID, CancellationToken? cancellationToken = null)
		{
			IEnumerable<string> value = from res in (await Content.ItemResourcesAsync(dcID).ConfigureAwait(continueOnCapturedContext: false)).resources
				select res.resource;
			TempDirectory tempDir = new TempDirectory(_tempDir);
			await Task.WhenAll((from resName in value
				select Content.DownloadUserResourceAsync(dcID, tempDir.Path, resName)).ToArray()).ConfigureAwait(continueOnCapturedContext: false);
			return new DirectContainerHandle(new FileBasedFileContainer(tempDir.Path));
		}

		public async Task<string> ShareTemplateAsync(FileContainerHandle containerHandle, string templateName, ShareParameters shareParams, CancellationToken? cancellationToken = null)
		{
			string itemID = await UploadTemplateAsyncImpl(containerHandle, templateName).ConfigureAwait(continueOnCapturedContext: false);
			// Sharing happens only when IsSharingRequired is true; a null shareParams leaves the
			// item unshared.
			if (shareParams?.IsSharingRequired == true)
			{
				await Content.ShareItemAsItemOwnerAsync(itemID, shareParams).ConfigureAwait(continueOnCapturedContext: false);
			}
			return itemID;
		}

		public async Task<IEnumerable<string>> GetRestrictedNamesAsync()
		{
			PortalTemplatesConnection connection = new PortalTemplatesConnection();
			_ = new NameValueCollection
			{
				{ "title", "Report Templates" }
			};
			// Returns the titles of every item in the templates folder.
			return from x in (await Content.UserContentAsync(await connection.GetTemplatesFolderIDAsync().ConfigureAwait(continueOnCapturedContext: false)).ConfigureAwait(continueOnCapturedContext: false)).items
				select x.title;
		}

		public async Task<string> DownloadItemAsync(string itemID, string folder)
		{
			return await Content.DownloadUserItemAsync(itemID, folder).ConfigureAwait(continueOnCapturedContext: false);
		}

		/// <summary>
		/// The template is loaded and saved to a temporary directory in normalized form, then
		/// zipped. The item is added first so that its id exists, then it is moved into the
		/// templates folder, and the zip is attached last.
		/// </summary>
		private async Task<string> UploadTemplateAsyncImpl(FileContainerHandle containerHandle, string templateName, CancellationToken? cancellationToken = null)
		{
			FileContainer reportDataSource = await containerHandle.Open().ConfigureAwait(continueOnCapturedContext: false);
			using TempDirectory reportDir = new TempDirectory(clear: false);
			ReportTemplateEx reportTemplateEx = new ReportTemplateEx();
			((ReportTemplate)reportTemplateEx).Load(reportDataSource);
			((ReportTemplate)reportTemplateEx).Save(reportDir.Path);
			FusionReportMeta fusionReportMeta = FusionReportMeta.Deserialize(reportDataSource, (IBdsService)null);
			using TempDirectory archiveDir = new TempDirectory(clear: false);
			string text = templateName;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("title", text);
			nameValueCollection.Add("type", "Report Template");
			nameValueCollection.Add("typeKeywords", "esriWebReport");
			nameValueCollection.Add("description", templateName);
			// Without a hierarchy, the country hierarchy from Geoenrichment is used.
			nameValueCollection.Add("properties", PortalUtilities.DCMetadataToSimpleJSON(fusionReportMeta, _hierarchy != null ? _hierarchy.id : Geoenrichment.GetCountryHierarchy));
			// Author and Keywords are joined with a comma, skipping empty ones. For example,
			// Author "A" with empty Keywords gives "A", and both empty gives "".
			string text2 = string.Join(",", from x in new string[2] { fusionReportMeta.Metadata.Author, fusionReportMeta.Metadata.Keywords }
				where !string.IsNullOrEmpty(x)
				select x);
			nameValueCollection.Add("tag", text2 ?? "");
			// A random GUID names the zip, so repeated uploads never clash within the archive
			// directory.
			string fileName = Guid.NewGuid().ToString();
			string archPath = System.IO.Path.Combine(archiveDir.Path, fileName + ".zip");
			System.IO.Compression.ZipFile.CreateFromDirectory(reportDir.Path, archPath);
			Content.AddItemResult result = await Content.AddItemAsync(nameValueCollection, null).ConfigureAwait(continueOnCapturedContext: false);
			PortalTemplatesConnection portalTemplatesConnection = new PortalTemplatesConnection();
			string folderID = await portalTemplatesConnection.GetTemplatesFolderIDAsync().ConfigureAwait(continueOnCapturedContext: false);
			await Content.MoveItemAsync(result.id, folderID).ConfigureAwait(continueOnCapturedContext: false);
			await Content.AddResourcesAsync(archPath, true, result.id).ConfigureAwait(continueOnCapturedContext: false);
			return result.id;
		}

		public async Task<bool> UpdateTemplateAsync(FileContainerHandle containerHandle, TemplateId id, CancellationToken? cancellationToken = null)
		{
			FileContainer reportDataSource = await containerHandle.Open().ConfigureAwait(continueOnCapturedContext: false);
			using TempDirectory reportDir = new TempDirectory(clear: false);
			ReportTemplateEx reportTemplateEx = new ReportTemplateEx();
			((ReportTemplate)reportTemplateEx).Load(reportDataSource);
			((ReportTemplate)reportTemplateEx).Save(reportDir.Path);
			using TempDirectory archiveDir = new TempDirectory(clear: false);
			// All existing resources are removed before the new zip is added. The result is the
			// add call's success flag only.
			await Content.RemoveResourcesAsync(id.Name).ConfigureAwait(continueOnCapturedContext: false);
			string fileName = Guid.NewGuid().ToString();
			string archPath = System.IO.Path.Combine(archiveDir.Path, fileName + ".zip");
			System.IO.Compression.ZipFile.CreateFromDirectory(reportDir.Path, archPath);
			var obj = await Content.AddResourcesAsync(archPath, true, id.Name).ConfigureAwait(continueOnCapturedContext: false);
			return obj.success;
		}

		/// <summary>
		/// Returns the signed-in user's information from the portal's self endpoint.
		/// </summary>
		public Task<PortalUserInfo> GetUserInfoAsync(CancellationToken? cancellationToken = null)
		{
			return Community.SelfAsync();
		}
	}
}
