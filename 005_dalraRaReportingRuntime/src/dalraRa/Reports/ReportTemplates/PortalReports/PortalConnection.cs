/*
 * Wraps the portal's sharing REST API for the signed-in user by building content, search and
 * community URLs, posting form-encoded requests and deserializing the JSON replies into the nested
 * result classes. It also reads standard report templates from the geoenrichment service and
 * writes their XML parts and images into a local folder. The token and user name are captured once
 * in the constructor and reused by later requests. Most reads go through GetResponseAsync, which
 * runs the blocking ArcGISOnline.getResponse on the thread pool. Uploads and resource removal post
 * multipart forms through HttpClient and then check the reply body for errors.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Web.Script.Serialization;
using dalraRa.Shared;
using dalraRa.Common;
using dalraRa.Common.GEClient;
using dalraRa.ReportTemplates;

namespace dalraRa.Reports.ReportTemplates.PortalReports
{
    public class PortalConnection
    {
        /// <summary>
        /// GetTemplatesFolderIDAsync looks up the user's folder with exactly this title and creates
        /// it when it is absent.
        /// </summary>
        public const string TEMPLATES_FOLDER = "Report Templates"; 

        private readonly JavaScriptSerializer _serializer = new JavaScriptSerializer(); 
        /// <summary>
        /// The token is read once, so every request from this instance reuses it for the instance's
        /// whole lifetime.
        /// </summary>
        private readonly string _token;
        private readonly string _userName; // portal user name

        public PortalConnection()
        {
            // The constructor throws before asking for a token when there is no sign-in, so no
            // instance is built without one.
            if (!AGOUtilities.SignedIn) throw new Exception("Not signed in");
            string expires;
            // The expiry value is discarded and is never checked again.
            AGOUtilities.GetToken(out _token, out expires);
            _userName = AGOUtilities.AGOUserName;
        }

        private static Uri PortalUri { get { return new Uri(AGOUtilities.Portal); } }
        private static Uri RootUri { get { return new Uri(PortalUri, "sharing/rest/"); } }
        private static Uri ContentUri { get { return new Uri(RootUri, "content/"); } }
        private static Uri SearchUri { get { return new Uri(RootUri, "search/"); } }
        private static Uri CommunityUri { get { return new Uri(RootUri, "community/"); } }

        private Uri UserContentUri
        {
            get
            {
                // The trailing slash lets the paths resolved against this Uri append after the
                // user name instead of replacing it.
                return new Uri(ContentUri, "users/" + _userName + '/');
            }
        }

        /// <summary>
        /// Given folder "f1", this yields users/{user}/f1/items/{id}/; with no folder it yields
        /// users/{user}/items/{id}/. The owner-scoped operations (move, addResources,
        /// removeResources) need this path.
        /// </summary>
        private Uri GetUserItemUri(string itemID, string folder = null)
        {
            if (!string.IsNullOrEmpty(folder)) return new Uri(UserContentUri, folder+ "/items/" + itemID+"/");
            return new Uri(UserContentUri, "items/" + itemID+"/");

        }
        

        /// <summary>
        /// This path is independent of owner and folder, content/items/{id}/. Item reads, sharing
        /// and downloads use it.
        /// </summary>
        private Uri GetItemUri(string itemID)
        {
            return new Uri(ContentUri, "items/" + itemID+"/");
        }

        /// <summary>
        /// A fresh collection is returned on each call, so callers can add their own keys without
        /// affecting other requests.
        /// </summary>
        private NameValueCollection CreateCommonParameters()
        {
            return new NameValueCollection { { "f", "json" }, { "token", _token } };
        }

        /// <summary>
        /// Format is "json" or "xml". The token is left out when ArcGISOnlineInfo reports that
        /// online tasks use the alternate URL.
        /// </summary>
        private NameValueCollection CreateCommonGEParameters(string format="json")
        {
            ArcGISOnline.ArcGISOnlineInfo ARC = new ArcGISOnline.ArcGISOnlineInfo();
            NameValueCollection nvc = new NameValueCollection { { "f", format } };
            if (!ARC.OnlineTasksUseAltURL)
                nvc.Add("token", _token);
            return nvc;
        }

        /// <summary>
        /// JavaScriptSerializer binds by name, so these field names must match the JSON keys of the
        /// user content listing.
        /// </summary>
        public class UserContent
        {
            public string username;
            public int total;
            public int start;
            public int num;
            public int nextStart;
            public UserFolder currentFolder;
            public UserItem[] items;
            public UserFolder[] folders;
        }

        /// <summary>
        /// Only the root listing is searched. When several folders share the title, the first match
        /// wins; when none does, the folder is created and the id in the create reply is used.
        /// </summary>
        public async Task<string> GetTemplatesFolderIDAsync()
        {
            var content = await GetUserContentAsync().ConfigureAwait(false);
            var templatesFolder = content.folders.FirstOrDefault(x => x.title == TEMPLATES_FOLDER);
            if (templatesFolder == null)
            {
                var result = await CreateFolderAsync(TEMPLATES_FOLDER).ConfigureAwait(false);
                if (result.success)
                    templatesFolder = result.folder;
                else throw new Exception("Failed to create report templates folder");
            }
            return templatesFolder.id;
        }

        public class UserFolder
        {
            public string id;
            public string title;
        }

        public class FolderResult
        {
            public bool success;
            public UserFolder folder;
        }

        /// <summary>
        /// The reply's success flag is false when the portal refuses, and the caller decides what
        /// to do with it.
        /// </summary>
        public async Task<FolderResult> CreateFolderAsync(string title)
        {

            var parameters = CreateCommonParameters();
            parameters.Add("title", title);
            var x = await GetResponseAsync(new Uri(UserContentUri, "createFolder/"), parameters).ConfigureAwait(false);
            return _serializer.Deserialize<FolderResult>(x);
        }
            
        public  async Task<PortalUserInfo> SelfInfo()
        {
            // The community/self/ endpoint describes the user who owns the token.
            string x = await PortalConnection.GetResponseAsync(new Uri(CommunityUri, "self/"), CreateCommonParameters()).ConfigureAwait(false);
            return _serializer.Deserialize<PortalUserInfo>(x);
        }

        /// <summary>
        /// The subfolder is resolved relative to the user content Uri, so "abc" becomes
        /// users/{user}/abc.
        /// </summary>
        public async Task<UserContent> GetUserContentAsync(string subfolder = "") 
        {
            Uri uri = UserContentUri;
            if (!string.IsNullOrEmpty(subfolder)) uri = new Uri(uri, subfolder);

            string x = await PortalConnection.GetResponseAsync(uri, CreateCommonParameters()).ConfigureAwait(false);
            return _serializer.Deserialize<UserContent>(x);
        }

        /// <summary>
        /// The item path is built without a folder segment, and the target folder goes in the
        /// "folder" parameter. The raw JSON reply is returned unparsed.
        /// </summary>
        public async Task<string> MoveItemAsync(string itemID, string folder)
        {
            var parameters = CreateCommonParameters();
            parameters.Add("folder", folder);
            return await GetResponseAsync(new Uri(this.GetUserItemUri(itemID, null), "move/"), parameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Exactly one target is sent, with everyone checked before organization and organization
        /// before groups. Groups {"a","b"} become groups=a,b. With no target chosen the method
        /// throws without making a request.
        /// </summary>
        public async Task<string> ShareUserItemAsync(string itemID, ShareParameters shareParams)
        {
            var uri = new Uri(this.GetItemUri(itemID), "share/");
            NameValueCollection parameters = CreateCommonParameters();
            if (shareParams.WithEveryone) parameters.Add("everyone", bool.TrueString);
            else if (shareParams.WithOrganization) parameters.Add("org", bool.TrueString);
            else if (shareParams.WithGroups.Any()) parameters.Add("groups", string.Join(",", shareParams.WithGroups));
            else throw new Exception("Invalid parameters");
            return await GetResponseAsync(uri, parameters).ConfigureAwait(false);
        }

        public async Task<string> DownloadUserItemAsync(string itemID, string folder)
        {
            // GetItemUri already ends with "/", so string concatenation gives .../items/{id}/data.
            var itemData = new Uri(this.GetItemUri(itemID) + "data");
            var client = new WebClient();
            client.QueryString = CreateCommonParameters();
            // The name is fixed, so each download replaces any earlier report.zip in the folder.
            var filePath = Path.Combine(folder, "report.zip");
            // DownloadFile blocks, so it is started as a separate task; the common parameters
            // travel in the query string.
            await Task.Factory.StartNew(() => client.DownloadFile(itemData, filePath)).ConfigureAwait(false);
            return filePath;
        }

        /// <summary>
        /// This returns only the names from the resources array of a single listing reply.
        /// </summary>
        public async Task<IEnumerable<string>> GetItemResourcesList(string itemID)
        {
            var uri = new Uri(this.GetItemUri(itemID), "resources/");
            string x = await PortalConnection.GetResponseAsync(uri, CreateCommonParameters()).ConfigureAwait(false);
            Resources resources = _serializer.Deserialize<Resources>(x);
            return resources.resources.Select(res => res.resource);
        }

        public async Task<string> DownloadUserResourceAsync(string itemID, string folder, string resourceName)
        {
            var path = string.Format("resources/{0}", resourceName);
            var itemData = new Uri(this.GetItemUri(itemID), path);
            var client = new WebClient();
            client.QueryString = CreateCommonParameters();
            // The resource name comes from the caller or the server, so it is checked to stay
            // inside the folder before writing.
            var filePath = CombineWithinFolder(folder, resourceName);
            await Task.Factory.StartNew(() => client.DownloadFile(itemData, filePath)).ConfigureAwait(false);
            return filePath;
        }


        /// <summary>
        /// Both the base and the candidate are made absolute, and the candidate must start with the
        /// base followed by a separator, compared case-insensitively. For folder C:\out, "img.png"
        /// resolves to C:\out\img.png and passes, while "..\x.png" resolves to C:\x.png and throws.
        /// An empty folder means the current directory. The path returned is folder combined with
        /// name, not the absolute form.
        /// </summary>
        private static string CombineWithinFolder(string folder, string name)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            string full = Path.GetFullPath(Path.Combine(baseFull, name));
            // The separator is appended so that a sibling such as C:\outside does not pass as
            // being under C:\out.
            string prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Invalid file name: " + name);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// Keys are joined unescaped and values are URL-encoded, so {f=json, q=a b} becomes
        /// "f=json&amp;q=a+b".
        /// </summary>
        private static string MakeQuery(NameValueCollection nvc)
        {
            return string.Join("&", nvc.AllKeys.Select(key => key + "=" + WebUtility.UrlEncode(nvc[key])));
        }

        /// <summary>
        /// The parameters go as the post body rather than the URL. This static helper adds no
        /// token; callers must include it in the parameters.
        /// </summary>
        public static async Task<string> GetResponseAsync(Uri uri, NameValueCollection parameters)
        {
            string postData = MakeQuery(parameters);
            return await Task.Run(() => ArcGISOnline.getResponse(uri.ToString(), postData)).ConfigureAwait(false);
        }

        public class SearchResult
        {
            public int total;
            public UserItem[] results;
        }

        public class UserItem
        {
            public string id;
            public string owner;
            public string type;
            public string[] typeKeywords;
            public string title;
            public string name;
            public Dictionary<string, string> properties;
        }

        /// <summary>
        /// The query becomes type:"Report Template" AND typekeywords:esriWebReport, plus AND
        /// owner:x when an owner is given. Results come sorted by title, with 100 per page starting
        /// at 1.
        /// </summary>
        public async Task<IList<UserItem>> GetSharedReportTemplatesAsync(SearchParameters sParams = default(SearchParameters))
        {
            var result = new List<UserItem>();
            var searchQuery = new NameValueCollection(); 
            searchQuery.Add("type", "\"Report Template\"");
            searchQuery.Add("typekeywords", "esriWebReport");
            if (!string.IsNullOrEmpty(sParams.Owner))
                searchQuery.Add("owner", sParams.Owner);
            var queryParams = new NameValueCollection(); 
            queryParams.Add("token", _token);
            queryParams.Add("f", "json");
            // Values are not quoted here, so the quotes around the type value are added when it is
            // put into searchQuery.
            queryParams.Add("q", string.Join(" AND ", searchQuery.AllKeys.Select(key=>key + ":" + searchQuery[key])));
            queryParams.Add("num", 100.ToString());
            queryParams.Add("sortOrder", "asc");
            queryParams.Add("sortField", "title");
            queryParams.Add("start", "1");

            string response = await GetResponseAsync(SearchUri, queryParams).ConfigureAwait(false);
            var searchResult = _serializer.Deserialize<SearchResult>(response);
            result.AddRange(searchResult.results);

            // if result counts more than 100 then get additional pages
            if (searchResult.total > 100)
            {
                var tasks = new List<Task<string>>();
                // Each further page starts at 100*i+1. For total 250 this requests start=101 and
                // start=201, and stops at i=3 because 300 is not below 250.
                for (int i = 1; (100 * i) < searchResult.total; i++)
                {
                    // Each page gets its own copy, so setting "start" does not change the
                    // parameters of other pages.
                    var parameters = new NameValueCollection(queryParams);
                    parameters["start"] = (100 * i + 1).ToString();
                    tasks.Add(GetResponseAsync(SearchUri, parameters));
                }
                // The pages are requested concurrently, and WhenAll returns them in request order,
                // so the title ordering holds across pages.
                var addResults = await Task.WhenAll(tasks).ConfigureAwait(false);
                result.AddRange(addResults.SelectMany(DeserializeSearchResults));
            }
            return result;
        }

        private IEnumerable<UserItem> DeserializeSearchResults(string x)
        {
            return _serializer.Deserialize<SearchResult>(x).results;
        }

        public class Resource
        {
            public string resource;
        }

        public class Resources
        {
            public int total;
            public int start;
            public int num;
            public int nextStart;
            public Resource[] resources;
        }
        
        public class AddItemResult
        {
            public bool success;
            public string id;
            public string folder;
        }

        /// <summary>
        /// The item is fetched first because addResources needs the owner's folder in its path. The
        /// form carries the file, f, token and archive=True.
        /// </summary>
        public async Task<AddItemResult> AddResourcesAsync(string filePath, string itemID)
        {
            var item = await GetItemAsync(itemID).ConfigureAwait(false);
            var uri = new Uri(GetUserItemUri(itemID, item.ownerFolder), "addResources");
            var parameters = CreateCommonParameters();
            parameters.Add("archive", bool.TrueString);
            // The file stream stays open until the post has finished reading it.
            using (var archiveStream = File.OpenRead(filePath))
            {
                var form = new MultipartFormDataContent();
                form.Add(new StreamContent(archiveStream), "file", Path.GetFileName(filePath));
                foreach (var key in parameters.AllKeys)
                    form.Add(new StringContent(parameters[key]), key);

                using (var httpClient = new HttpClient())
                {
                    var httpResult = await httpClient.PostAsync(uri, form).ConfigureAwait(false);
                    using (httpResult)
                    {
                        httpResult.EnsureSuccessStatusCode();
                        string response = await httpResult.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // A non-success status has already thrown, and this call checks the JSON
                        // body for an error reply.
                        ArcGISOnline.checkForError(response, uri.ToString(), form.ToString());
                        return _serializer.Deserialize<AddItemResult>(response);
                    }
                }
            }
        }

        /// <summary>
        /// The common f and token are added first, then the caller's parameters. The file part is
        /// sent only when a path is given.
        /// </summary>
        public async Task<AddItemResult> AddItemAsync(NameValueCollection parameters, string filePath=null)
        {
            var uri = new Uri(this.UserContentUri, "addItem");
            var ps = CreateCommonParameters();
            ps.Add(parameters);
            var form = new MultipartFormDataContent();

            FileStream fileArchive = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                fileArchive = File.OpenRead(filePath);
                form.Add(new StreamContent(fileArchive), "file", Path.GetFileName(filePath));
            }


            foreach (var key in ps.AllKeys)
                form.Add(new StringContent(ps[key]), key);

            // A using statement accepts null, so a request with no file still works, and any
            // opened file is closed after the post.
            using (fileArchive)
            using (var httpClient = new HttpClient())
            {
                var httpResult = await httpClient.PostAsync(uri, form).ConfigureAwait(false);
                using (httpResult)
                {
                    httpResult.EnsureSuccessStatusCode();
                    string response = await httpResult.Content.ReadAsStringAsync().ConfigureAwait(false);
                    ArcGISOnline.checkForError(response, uri.ToString(), form.ToString());
                    return _serializer.Deserialize<AddItemResult>(response);
                }
            }

        }
        
        public class Item
        {
            public string id;
            public string name;
            public string ownerFolder;
        }

        /// <summary>
        /// Only id, name and ownerFolder are bound from the reply. ownerFolder feeds the
        /// folder-scoped paths used by resource upload and removal.
        /// </summary>
        public async Task<Item> GetItemAsync(string itemID)
        {
            Uri uri = this.GetItemUri(itemID);
            var response = await GetResponseAsync(uri, CreateCommonParameters()).ConfigureAwait(false);
            return _serializer.Deserialize<Item>(response);
        }

        public class UpdateUserItemResult
        {
            public bool success;
            public string id;
        }

        public class RemoveUserItemResourcesResult
        {
            public bool success;
        }

        /// <summary>
        /// The owner's folder is resolved first, as for upload. deleteAll=True clears every
        /// resource, and the reply's success flag is returned.
        /// </summary>
        public async Task<bool> RemoveAllItemResourcesAsync(string itemID)
        {
            var parameters = CreateCommonParameters();
            parameters.Add("deleteAll", bool.TrueString);
            var item = await GetItemAsync(itemID).ConfigureAwait(false);
            var uri = new Uri(GetUserItemUri(itemID, item.ownerFolder), "removeResources");
            var form = new MultipartFormDataContent();
            foreach (var key in parameters.AllKeys)
                form.Add(new StringContent(parameters[key]), key);

            using (var httpClient = new HttpClient())
            {
                var httpResult = await httpClient.PostAsync(uri, form).ConfigureAwait(false);
                using (httpResult)
                {
                    httpResult.EnsureSuccessStatusCode();
                    string response = await httpResult.Content.ReadAsStringAsync().ConfigureAwait(false);
                    ArcGISOnline.checkForError(response, uri.ToString(), string.Empty);
                    var result = _serializer.Deserialize<RemoveUserItemResourcesResult>(response);
                    return result.success;
                }
            }
        }

        /// <summary>
        /// A trailing slash is added so that "Geoenrichment/Reports/..." appends to the domain path
        /// instead of replacing its last segment.
        /// </summary>
        private static Uri GEUri
        {
            get
            {
                string s = Geoenrichment.Domain;
                if (!s.EndsWith("/")) s = s + "/";
                return new Uri(s);
            }
        }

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
        }

        /// <summary>
        /// Reports are listed for the default country and only the standard and multi-column
        /// template types are kept. Each kept report becomes a header with its first category, so a
        /// kept report with no categories makes First() throw.
        /// </summary>
        public async Task<IEnumerable<TemplateHeader>> GetStandardReportTemplatesAsync()
        {
            var url = new Uri(GEUri, "Geoenrichment/Reports/"+Geoenrichment.DefaultCountryInfo.id); 
            var response = await GetResponseAsync(url, CreateCommonGEParameters("json")).ConfigureAwait(false);
            var reportsResult = _serializer.Deserialize<ReportsResult>(response);
            var items = reportsResult.reports.Select(reportItem => new { reportItem, meta = reportItem.metadata });
            return items.Where(a => a.meta.type == "esriReportTemplateStandard"
                    || a.meta.type == "esriReportTemplateMultiColumn")
                    .Select(a => new TemplateHeader(a.reportItem.reportID, a.meta.type, a.meta.categories.First(), a.meta.title));
        }

        /// <summary>
        /// The template is requested as XML. The first DataCollection is written to metadata.xml
        /// and the first HTMLextReport to report.xml, replacing existing files, and either element
        /// being absent makes First() throw.
        /// </summary>
        public async Task OpenStandardReportTemplateAsync(TemplateId id, string folder)
        {
            var url = new Uri(GEUri, "Geoenrichment/Reports/" + Geoenrichment.DefaultCountryInfo.id + "/" + id.Name + "/content");
            var response = await GetResponseAsync(url, CreateCommonGEParameters("xml")).ConfigureAwait(false); 
            var xDoc = XDocument.Parse(response);
            XElement xData = xDoc.Root.Elements("DataCollection").First();
            xData.Save(Path.Combine(folder, "metadata.xml"));
            XElement xReport = xDoc.Root.Elements("HTMLextReport").First();
            xReport.Save(Path.Combine(folder, "report.xml"));
            foreach (var xImage in xDoc.Root.Elements("ReportImages").Descendants("ReportImage"))
            {
                // Each ReportImage holds base64 data in its image attribute, which is decoded and
                // written under its name attribute after the folder check.
                byte[] imageBytes = Convert.FromBase64String(xImage.Attribute("image").Value);
                File.WriteAllBytes(CombineWithinFolder(folder, xImage.Attribute("name").Value), imageBytes);
            }
        }
    }
}
