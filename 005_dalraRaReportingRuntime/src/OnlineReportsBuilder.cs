/*
 * Builds online reports for every template name in a BAReportsBuilder that begins with "*".
 * BeginOnlineReports gathers those names and turns each boundary info into Boundaries on the
 * calling thread. It then returns a task that has not been started. Inside the task,
 * executeOnlineReportsGE matches each name to a standard template or a shared portal item, checks
 * standard geographies with CheckStdIDs, and writes one folder for each boundary and template
 * pair. Progress messages and cancellation both go through the builder's TrackCancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BAInterfaces;
using dalraRa.BAOClient;
using dalraRa.Common;
using dalraRa.Common.GEClient;
using dalraRa.Common.GEClient.ArcGISOnline;
using dalraRa.Common.Portal.CommonAuxiliaryClasses;
using dalraRa.Reports.ReportTemplates.PortalReports;
using System.IO;
using ESRI.ArcGIS.Carto;
using dalraRa.Shared;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.ReportingRuntime
{
    public class OnlineReportsBuilder
    {
        BAReportsBuilder reportsBuilder;
        string lastProgressMessage;

        /// <summary>
        /// Limits how many characters of the boundary layer name appear in an output folder name;
        /// because it is public and not readonly, other code can change it at runtime.
        /// </summary>
        public static int MAX_SUBTITLE_LENGTH = 30;

        public OnlineReportsBuilder(BAReportsBuilder reportsBuilder)
        {
            this.reportsBuilder = reportsBuilder;
        }

        /// <summary>
        /// Returns null when no template name starts with "*" or when the builder has no boundary
        /// infos. Otherwise it returns a task created with new Task, which is not running, so the
        /// caller must start it. Boundaries are built here, before the task exists, so only report
        /// creation is deferred.
        /// </summary>
        public Task<List<ReportExecutionInfo>> BeginOnlineReports()
        {
            // collecting template names
            var reportTemplates = new List<string>();
            for (int i = 0; i < reportsBuilder.ReportTemplates.Count; i++)
            {
                string template = reportsBuilder.ReportTemplates.get_Element(i);
                
                if (!IsOnlineTemplateName(template))
                    continue;

                // Drops the leading "*" marker, so "*(USA)Demographic" becomes "(USA)Demographic"
                // for SplitInputName to parse later.
                template = template.Substring("*".Length);
                reportTemplates.Add(template);
            }

            // no online reports
            if (reportTemplates.Count == 0)
                return null;

            // no boundaries in BAReportsBuilder
            if (reportsBuilder.BoundaryInfos == null)
                return null;

            // collecting boundaries information
            var boundaries = new List<Boundaries>();
            for (int i = 0; i < reportsBuilder.BoundaryInfos.Count; i++)
            {
                var boundaryInfo = (BoundaryInfo)reportsBuilder.BoundaryInfos.GetItem(i);

                // GetBoundary returns null for boundary infos it can't convert, and those are
                // skipped silently; the list can end up empty, and the task then produces no
                // reports.
                Boundaries info = GetBoundary(boundaryInfo);

                if (info != null)
                    boundaries.Add(info);

            }


            lastProgressMessage = null;
            // The lambda captures the style now, but it reads the builder's formats and output
            // folder only when the task runs.
            var task = new Task<List<ReportExecutionInfo>>(
                () => executeOnlineReportsGE(reportTemplates, boundaries, reportsBuilder.ReportStyle)
            );
            return task;
        }

        /// <summary>
        /// A standard-geography boundary from StdGeoLevelBoundaries.Create is used first. Otherwise
        /// the boundary is built from the info's feature layer, and the method returns null when
        /// the info is null or its layer is not an IFeatureLayer.
        /// </summary>
        private Boundaries GetBoundary(BoundaryInfo boundaryInfo)
        {
            var standardGeoLevel = StdGeoLevelBoundaries.Create(boundaryInfo);
            if (standardGeoLevel != null)
                return standardGeoLevel;
            if (boundaryInfo == null)
                return null;
            var featureLayer = boundaryInfo.Layer as IFeatureLayer;
            if (featureLayer == null)
                return null;

            string storeAddressField = boundaryInfo.AddressField;

            // if the first address field does not exists, try second address field
            if (featureLayer.FeatureClass.FindField(storeAddressField ?? "") < 0)
                storeAddressField = boundaryInfo.StoreNameField;

            var boundariesSettings = new BoundariesSettings
            {
                AreaIdField = boundaryInfo.AreaIDField,
                AreaDescField = boundaryInfo.AreaDescField,
                AreaDesc2Field = boundaryInfo.AreaDesc2Field,
                AreaDesc3Field = boundaryInfo.AreaDesc3Field,
                StoreIdField = boundaryInfo.StoreIDField,
                SelectedFeaturesOnly = boundaryInfo.UseSelectedFeatures,
                SiteName = boundaryInfo.GetName(),
                StoreAddressField = storeAddressField,
                LatitudeField = boundaryInfo.LatitudeField,
                LongitudeField = boundaryInfo.LongitudeField,
            };

            // The spatial reference comes from the focus map or the default map document; when
            // neither exists, a default one is created from the current dataset if one is
            // available.
            var map = Utilities.GetDocumentFocusMap() ?? Utilities.GetMapFromDefaultMXD();
            ISpatialReference sr = null;
            if (map != null)
            {
                sr = map.SpatialReference;
            }
            else
            {
                sr = dalraRa.Common.SRUtilities.CreateDefaultSR(DatasetUtilities.IsDatasetAvailable ? DatasetUtilities.CurrentDataset : null);
            }

            var builder = new BoundariesBuilder(boundariesSettings, sr, false, null);
            // Every Append happens between BeginArray and EndArray, and BuildBoundaries is called
            // only after EndArray.
            builder.BeginArray(string.Empty);

            // The combined option passes both checks. It appends each feature here and also the
            // single whole-layer polygon below, so the result holds the individual areas plus one
            // union area.
            if (boundaryInfo.SummarizationOptions == esriBAReportSummarizationOptions.esriSummarizeEachFeature
                || boundaryInfo.SummarizationOptions == esriBAReportSummarizationOptions.esriSummarizeEachFeatureAndSummarizeLayer)
            {
                builder.Append(featureLayer, boundariesSettings);
            }

            if (boundaryInfo.SummarizationOptions == esriBAReportSummarizationOptions.esriSummarizeLayer
                || boundaryInfo.SummarizationOptions == esriBAReportSummarizationOptions.esriSummarizeEachFeatureAndSummarizeLayer)
            {

                // Copies of every feature the cursor returns are unioned into one polygon, using
                // the layer's own spatial reference for the geometry bag.
                var geometryBag = new GeometryBagClass();
                geometryBag.SpatialReference = ((IGeoDataset)featureLayer).SpatialReference;
                var cursor = BaoReports.CreateFeatureCursor(featureLayer, boundariesSettings);
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                    geometryBag.AddGeometry(feature.ShapeCopy);

                var polygon = new PolygonClass();
                polygon.ConstructUnion(geometryBag);

                // Each configured description or store ID field of the union polygon gets the text
                // "Whole Layer"; SortedList.Add throws ArgumentException if two of these settings
                // name the same field.
                var fields = new SortedList<string, string>();
                if (!string.IsNullOrEmpty(boundaryInfo.AreaDescField))
                    fields.Add(boundaryInfo.AreaDescField, "Whole Layer");
                if (!string.IsNullOrEmpty(boundaryInfo.AreaDesc2Field))
                    fields.Add(boundaryInfo.AreaDesc2Field, "Whole Layer");
                if (!string.IsNullOrEmpty(boundaryInfo.StoreIDField))
                    fields.Add(boundaryInfo.StoreIDField, "Whole Layer");

                builder.Append((IGeometry)polygon, fields, boundariesSettings);
            }

            builder.EndArray();
            var result = builder.BuildBoundaries();
            result.LayerName = boundaryInfo.GetName();
            return result;
        }

        /// <summary>
        /// Is true only when a TrackCancel exists and its Continue returns false, so a run without
        /// a tracker can't be cancelled.
        /// </summary>
        bool cancellationPending
        {
            get { return reportsBuilder.TrackCancel != null && !reportsBuilder.TrackCancel.Continue(); }
        }

        /// <summary>
        /// Runs inside the task. It resolves template names, validates them against the boundaries,
        /// then creates reports for each boundary and template pair, adding one entry per pair in
        /// boundary-major order. On cancellation it returns an empty list, which discards
        /// everything collected so far.
        /// </summary>
        private List<ReportExecutionInfo> executeOnlineReportsGE(List<string> reportTemplates, List<Boundaries> boundaries, string reportStyle)
        {
            var result = new List<ReportExecutionInfo>();
            ReportFormats selectedFormats = BaoReports.FormatFromString(reportsBuilder.ReportFormats);
            // A format string that isn't recognized falls back to PDF.
            if (selectedFormats == ReportFormats.Unknown)
                selectedFormats = ReportFormats.Pdf;

            setProgressMessage(RMW.GetStr("IDS_BAO_RETRIEVING_TEMPLATES", this));
            var stdInfos = GeoenrichmentReports.GetReportTemplates();

            var toRun = new List<ReportTemplateInfo>();
            IList<UserItem> activeSharedTemplates = null;
            var arcGISOnlineInfo = new ArcGISOnlineInfo();
            foreach (var tpl in reportTemplates)
            {
                string templateName, datasetId;
                SplitInputName(tpl, out templateName, out datasetId);

                // Standard templates must match on both name and dataset id. SelectedFormat is the
                // bitwise intersection of the template's own formats and the requested ones.
                ReportTemplateInfo std = stdInfos.FirstOrDefault(info => info.Name == templateName && info.Dataset.Id == datasetId);
                if (std != null)
                {
                    std.SelectedFormat = std.Formats & selectedFormats;
                    toRun.Add(std);
                    continue;
                }

                string portalTemplateId = GetPortalTemplateId(tpl);

                // The shared portal templates are fetched only once, when the first name that
                // isn't a standard template comes up; .Result blocks the task's thread until that
                // request finishes.
                if (activeSharedTemplates == null)
                {
                    var templatesConnection = new PortalTemplatesConnection();
                    activeSharedTemplates = templatesConnection.GetSharedReportTemplatesAsync().Result;
                }

                UserItem item = activeSharedTemplates.FirstOrDefault(x => x.id == portalTemplateId);
                // A portal id that isn't among the shared templates is dropped, with no error
                // entry.
                if (item == null)
                    continue;
                // If online tasks use an alternate URL that needs no token, the name is a JSON
                // object holding the item id, the token and the portal URL; otherwise it holds
                // only the item id.
                string portalTemplateName = arcGISOnlineInfo.OnlineTasksUseAltURL && !arcGISOnlineInfo.OnlineTasksAltURLRequiresToken 
                    ? string.Format("{{\"itemid\":\"{0}\",\"token\":\"{1}\",\"Url\":\"{2}\"}}", item.id, arcGISOnlineInfo.Token, AGOUtilities.Portal)
                    : string.Format("{{\"itemid\":\"{0}\"}}", item.id);

                string[] formats = GetAvailableFormatsForPortalTemplate(item);
                var task = new ReportTemplateInfo
                                {
                                    Name = portalTemplateName,
                                    Title = item.title,
                                    Formats = BaoReports.FormatFromString(formats)
                                };
                task.SelectedFormat = task.Formats & selectedFormats;
                toRun.Add(task);
            }

            // When no template could be resolved, the result is an empty list, not null.
            if (toRun.Count == 0)
                return new List<ReportExecutionInfo>();

            // Compatibility is checked before any file is written, and a mismatch throws out of
            // the task, so no reports are produced at all.
            CheckStdIDs(boundaries, toRun);

            foreach (var boundary in boundaries)
            {
                setProgressMessage(RMW.GetStr("IDS_BAO_REPORTS_ARE_BEING_CREATED", this));
                // The completed-by text is the global user name; failing that, the signed-in
                // user's full name, with any exception from it ignored; failing that,
                // "Geoenrichment".
                string completedByText = GlobalProperties.UserName;
                if (string.IsNullOrEmpty(completedByText))
                {
                    try
                    {
                        completedByText = UserInfo.fullName;
                    }
                    catch { }
                }
                if (string.IsNullOrEmpty(completedByText))
                    completedByText = "Geoenrichment";
                string sheetSubtitle2 = string.Format(res.localization.IDS_SUBTITLE2_FORMAT, completedByText);

                foreach (var exec in toRun)
                {
                    var executionInfo = new ReportExecutionInfo(exec.Title);
                    // creating report subdirectory
                    string baseDirectory = getDirectoryForOnlineReport(exec.Title, boundary.LayerName);
                    try
                    {
                        if (!Directory.Exists(baseDirectory))
                            Directory.CreateDirectory(baseDirectory);

                        // Files take the folder's name plus the format as extension, so a folder
                        // "[online] Demo - Stores" gives "[online] Demo - Stores.pdf".
                        string baseFileName = Path.GetFileName(baseDirectory);
                        var metadata = new ReportMetadata();
                        foreach (var format in BaoReports.FormatToString(exec.SelectedFormat))
                        {
                            string fileName = baseFileName + "." + format;
                            string fullFileName = Path.Combine(baseDirectory, fileName);

                            GeoenrichmentReports.CreateReport(boundary, exec, format, sheetSubtitle2, reportStyle, fullFileName);
                            // This is checked after each exported file. Returning discards all
                            // results, although the finally block still adds this entry to the
                            // list being thrown away.
                            if (cancellationPending)
                                return new List<ReportExecutionInfo>();

                            metadata.ExportedReports.Add(new ReportMetadata.ExportedReport
                            {
                                FileName = fileName,
                                Format = format
                            });
                        }
                        // The first exported file becomes the report's main file, and the metadata
                        // is serialized into the same folder.
                        metadata.Report.Filename = metadata.ExportedReports.First().FileName;
                        metadata.Report.FromOnline = true;
                        metadata.Serialize(baseDirectory);

                        executionInfo.Result = baseDirectory;
                    }
                    catch (Exception ex)
                    {
                        // Any failure records the exception and deletes the pair's whole folder,
                        // leaving Result null; the finally block adds the entry whether the pair
                        // succeeded or failed.
                        executionInfo.Error = ex;
                        IOUtilities.DeleteDirectory(baseDirectory);
                    }
                    finally
                    {
                        result.Add(executionInfo);
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Holds the outcome of one template and boundary pair. In the lists executeOnlineReportsGE
        /// returns, each entry has either Result or Error set, never both.
        /// </summary>
        public class ReportExecutionInfo
        {
            private ReportExecutionInfo() { }
            public ReportExecutionInfo(string reportName)
            {
                this.ReportName = reportName;
            }

            public string ReportName { get; private set; }
            /// <summary>
            /// Output folder. Null if error occured
            /// </summary>
            public string Result { get; set; }
            public Exception Error { get; set; }
        }

        /// <summary>
        /// Only standard-geography boundaries are checked. When a template's dataset differs from
        /// the boundary's dataset, with null counted as "USA" on both sides, the boundary's
        /// distinct geography ids are queried in the boundary's dataset. If the number of results
        /// differs from the number of ids, a BAUserInfoException names the template and the layer.
        /// </summary>
        private void CheckStdIDs(IEnumerable<Boundaries> boundaries, IEnumerable<ReportTemplateInfo> toRun)
        {
            foreach (var boundary in boundaries)
            {
                var stdBoundaries = boundary as StdGeoLevelBoundaries;
                if (stdBoundaries == null)
                    continue;
                foreach (var exec in toRun)
                {
                    string boundaryDatasetID = stdBoundaries.DatasetID ?? "USA";
                    string reportDatasetID = exec.Dataset.Id ?? "USA";
                    if (boundaryDatasetID != reportDatasetID)
                    {
                        setProgressMessage(res.localization.IDS_BAO_CHECKING_COMPATIBILITY);
                        var ids = new HashSet<string>();
                        // Comma-separated entries are split and trimmed into the set, so the ids
                        // "01, 02" and "02" give {01, 02}, and two results are expected back.
                        foreach (var id in stdBoundaries.GeographyIDs)
                        {
                            if (id.Contains(","))
                                ids.UnionWith(id.Split(',').Select(s => s.Trim()));
                            else
                                ids.Add(id);
                        }

                        var query = dalraRa.Common.GEClient.Geoenrichment.StandardGeographyQueryParameters.StandardGeometriesParameters(stdBoundaries.LayerID, ids);
                        query.DatasetID = boundaryDatasetID;
                        if (Geoenrichment.StandardGeographyQuery(query).Count() != ids.Count)
                            throw new BAUserInfoException(string.Format(res.localization.IDS_BAO_INCOMPATIBLE_REPORT, exec.Title, boundary.LayerName));
                    }
                }
            }
        }

        /// <summary>
        /// Parses "(x)rest": name1 gets the text between the first "(" and the next ")", and name2
        /// gets everything after that ")". Callers pass the name first and the id second, so
        /// "(USA)Demographic" gives the id "USA" and the name "Demographic". With no ")" the
        /// computed length is negative and Substring throws.
        /// </summary>
        private static void SplitInputName(string s, out string name2, out string name1)
        {
            int firstParenthesisIndex = s.IndexOf('(');
            int secondParenthesisIndex = s.IndexOf(')', firstParenthesisIndex + 1);
            name2 = s.Substring(secondParenthesisIndex + 1);
            name1 = s.Substring(firstParenthesisIndex + 1, secondParenthesisIndex - firstParenthesisIndex - 1);
        }

        /// <summary>
        /// Portal names take the form "(id)owner_title", and only the id between the parentheses is
        /// returned.
        /// </summary>
        private static string GetPortalTemplateId(string portalTemplateName)
        {
            string dummy, portalTemplateId;
            SplitInputName(portalTemplateName, out dummy, out portalTemplateId);
            return portalTemplateId;
        }

        /// <summary>
        /// Splits a comma-separated "formats" property without trimming, so "pdf,xlsx" gives
        /// ["pdf","xlsx"]; when there are no properties or no such key, the result is ["pdf"].
        /// </summary>
        private static string[] GetAvailableFormatsForPortalTemplate(UserItem item)
        {
            string formats;
            return item.properties != null && item.properties.TryGetValue("formats", out formats)
                ? formats.Split(new char[] { ',' })
                : new string[] { "pdf" };
        }

        public static string[] GetAvailableFormatsForPortalTemplate(string template, IEnumerable<UserItem> portalItems)
        {
            string portalTemplateId = GetPortalTemplateId(template);
            return GetAvailableFormatsForPortalTemplate(portalItems.FirstOrDefault(x => x.id == portalTemplateId));
        }

        /// <summary>
        /// Fetches the list of standard templates on every call and matches on name and dataset id,
        /// as executeOnlineReportsGE does. It returns false with null formats when nothing matches.
        /// </summary>
        public static bool TryGetAvailableFormatsForStdTemplate(string template, out string[] formats)
        {
            string templateName, datasetId;
            SplitInputName(template, out templateName, out datasetId);

            var stdInfos = GeoenrichmentReports.GetReportTemplates();
            ReportTemplateInfo std = stdInfos.FirstOrDefault(x => x.Name == templateName && x.Dataset.Id == datasetId);
            if (std != null)
            {
                formats = BaoReports.FormatToString(std.Formats);
                return true;
            }
            else
            {
                formats = null;
                return false;
            }
        }



        /// <summary>
        /// Offers two styles: Name is the fixed key, and Alias is the localized display label.
        /// </summary>
        public static OnlineReportStyleInfo[] GetSupportedStyles()
        {
            OnlineReportStyleInfo screenStyle = new OnlineReportStyleInfo()
            {
                Name = "Screen",
                Alias = res.localization.IDS_ONLINEREPORTSSCREENSTYLE,
            };
            OnlineReportStyleInfo paperStyle = new OnlineReportStyleInfo()
            {
                Name = "Paper",
                Alias = res.localization.IDS_ONLINEREPORTSPAPERSTYLE,
            };

            return new OnlineReportStyleInfo[] { screenStyle, paperStyle };
        }

        /// <summary>
        /// Builds "*(datasetId)name", the form BeginOnlineReports recognizes and SplitInputName
        /// splits back into dataset id and name.
        /// </summary>
        public static string GetFullOnlineTemplateName(ReportTemplateInfo template)
        {
            return string.Format("{0}({1}){2}",
                "*",
                template.Dataset.Id,
                template.Name);
        }

        /// <summary>
        /// Builds "*(itemId)owner_title"; when the name is read back, only the id between the
        /// parentheses is used.
        /// </summary>
        public static string GetFullOnlineTemplateName(UserItem template)
        {
            return string.Format("{0}({1}){2}_{3}",
                "*",
                template.id,
                template.owner,
                template.title);
        }

        public static bool IsOnlineTemplateName(string templateFullName)
        {
            return templateFullName.StartsWith("*");
        }

        /// <summary>
        /// Cuts the layer name to MAX_SUBTITLE_LENGTH but leaves the title whole, then replaces
        /// characters that are invalid in file names with "_". A 40-character layer name therefore
        /// adds only its first 30 characters after "[online] Title - ".
        /// </summary>
        private string getDirectoryForOnlineReport(string title, string subtitle)

        {
            if (subtitle.Length > MAX_SUBTITLE_LENGTH)
                subtitle = subtitle.Substring(0, MAX_SUBTITLE_LENGTH);
            string folderName = "[online] " + title + " - " + subtitle;
            foreach (var ch in Path.GetInvalidFileNameChars())
                folderName = folderName.Replace(ch, '_');

            return IOUtilities.GetFreeFilename(reportsBuilder.OutputFolder, folderName);
        }

        /// <summary>
        /// Stores the message, and when a tracker exists, shows it through the localized progress
        /// format.
        /// </summary>
        private void setProgressMessage(string message)
        {
            this.lastProgressMessage = message;
            if (reportsBuilder.TrackCancel != null)
                ProgressorUtilities.SetMessage(reportsBuilder.TrackCancel, string.Format(RMW.GetStr("IDS_BAO_PROGRESS_MESSAGE_FORMAT", this), message));

        }

    }
}
