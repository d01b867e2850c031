/*
 * Builds a batch of reports by running one calculation for each pairing of report template and
 * boundary, then writes them as individual, single or stitched outputs to a folder or a repository
 * item. Build in the base class runs Init, which first calls Validate to check boundaries,
 * templates, the data source and the output path, then fills default field names and record
 * counts. It then calls BuildInternal, which starts any online reports in parallel, loads each
 * template's metadata, lets one of the Prepare methods group inputs into ReportBuilder objects,
 * calculates and saves each input's data, and finally runs every builder. Output folders gathered
 * by CreateReportBuilder in m_reports, plus the successful online results, form the returned list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.Carto;
using BDSLib;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.Common.DataAccess;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using dalraRa.ReportingRuntime.res;
using dalraRa.BACommon;
using dalraRa.ReportingCoreBase;



namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Provides settings and operations for batch reporting
    /// </summary>
    public class BABatchReportsBuilder : BAReportsBuilder, IBABatchReportsBuilder
    {
        #region Constants
        /// <summary>
        /// Localized messages, read from resources each time an instance is created.
        /// </summary>
        protected readonly string ERR_BOUNDARIES = dalraRa.Common.RMW.GetStr("IDS_ERR_BOUNDARIES", typeof(BABatchReportsBuilder));
        protected readonly string ERR_EMPTY_PARAM = dalraRa.Common.RMW.GetStr("IDS_ERR_EMPTY_PARAM", typeof(BABatchReportsBuilder));
        protected readonly string ERR_REPORT_TEMPLATES = dalraRa.Common.RMW.GetStr("IDS_ERR_REPORT_TEMPLATES", typeof(BABatchReportsBuilder));
        protected readonly string ERR_OUT_FOLDER = dalraRa.Common.RMW.GetStr("IDS_ERR_OUT_FOLDER", typeof(BABatchReportsBuilder));

        protected readonly string MSG_CREATE_FIELD_COLL = dalraRa.Common.RMW.GetStr("IDS_MSG_CREATE_FIELD_COLL", typeof(BABatchReportsBuilder));
        protected readonly string MSG_INIT_DEMO_CALC = dalraRa.Common.RMW.GetStr("IDS_MSG_INIT_DEMO_CALC", typeof(BABatchReportsBuilder));
        protected readonly string MSG_CALC_DEMO_VALUES = dalraRa.Common.RMW.GetStr("IDS_MSG_CALC_DEMO_VALUES", typeof(BABatchReportsBuilder));
        protected readonly string MSG_CREATE_REPORT_TABLES = dalraRa.Common.RMW.GetStr("IDS_MSG_CREATE_REPORT_TABLES", typeof(BABatchReportsBuilder));
        protected readonly string MSG_CREATE_REPORT_IMAGES = dalraRa.Common.RMW.GetStr("IDS_MSG_CREATE_REPORT_IMAGES", typeof(BABatchReportsBuilder));
        protected readonly string MSG_WRITE_REPORT_FILE = dalraRa.Common.RMW.GetStr("IDS_MSG_WRITE_REPORT_FILE", typeof(BABatchReportsBuilder));

        /// <summary>
        /// Static, yet both are rewritten from resources by every constructor call.
        /// </summary>
        protected static string DISPLAY_NAME;
        protected static string DESCRIPTION;
        protected const string CATEGORY = "Reports";
        protected const string FUNCTION_NAME = "BatchReports";
        protected const string METADATA_FILE = "BatchReports_ba.xml";

        public const string MULTIPLE_REPORT_FILES = "MULTIPLE_REPORT_FILES";
        public const string STITCHED_REPORT_FILES_BY_TYPE = "STITCHED_BY_REPORT_TYPE";

        private const string MultipleSites = "Multiple Sites";
        private const string Stitched = "Stitched";
        #endregion

        /// <summary>
        /// Cleared at the start of each build and replaced by the online task's results once it
        /// finishes, failed entries included.
        /// </summary>
        private List<OnlineReportsBuilder.ReportExecutionInfo> _onlineResults = new List<OnlineReportsBuilder.ReportExecutionInfo>();

        /// <summary>
        /// Set only when AddRptDataToBoundary is on and at least one template was read; entry i
        /// holds the calculated data for BoundaryInfos item i.
        /// </summary>
        public ReportDataForAppending[] DataForAppending { get; private set; }

        /// <summary>
        /// When set, each input's calculated tables are also saved and collected into
        /// DataForAppending; this works only for data sources whose directory is an IDirectory.
        /// </summary>
        public bool AddRptDataToBoundary { get; set; }

        #region User interface properties
        private bool m_insertMap = false;
        private esriBAReportFrameworkOutputType m_outputType;
        private IFeatureClass m_dataFC = null;
        private IPageLayout m_pageLayout = null;
        private IMap m_focusMap = null;
        private IGeometry m_analysisExtent = null;

        /// <summary>
        /// List of full paths to report templates
        /// </summary>
        private IStringArray m_reports = null;

        /// <summary>
        /// Area extent passed into FusionReportCalculator
        /// This is spatial search parameter
        /// </summary>
        public IGeometry AnalysisExtent
        {
            get { return m_analysisExtent; }
            set { m_analysisExtent = value; }
        }
        /// <summary>
        /// The source feature class containing demographic data
        /// </summary>
        public IFeatureClass DataFeatureClass
        {
            get { return m_dataFC; }
            set { m_dataFC = value; }
        }
        /// <summary>
        /// Focus map
        /// </summary>
        public IMap FocusMap
        {
            get { return m_focusMap; }
            set { m_focusMap = value; }
        }
        /// <summary>
        /// Whether to insert the map to the report
        /// </summary>
        public bool InsertMap
        {
            get { return m_insertMap; }
            set { m_insertMap = value; }
        }
        /// <summary>
        /// Output type of the reports
        /// </summary>
        public esriBAReportFrameworkOutputType OutputType
        {
            get { return m_outputType; }
            set { m_outputType = value; }
        }
        /// <summary>
        /// PageLayout instance that contains the page layout associated with the template document
        /// </summary>
        public IPageLayout PageLayout
        {
            get { return m_pageLayout; }
            set { m_pageLayout = value; }
        }
        #endregion

        /// <summary>
        /// The online builder receives this instance; because DISPLAY_NAME and DESCRIPTION are
        /// shared statics, every new instance resets them.
        /// </summary>
        public BABatchReportsBuilder()
        {
            DISPLAY_NAME = dalraRa.Common.RMW.GetStr("IDS_BATCH", typeof(BABatchReportsBuilder));
            DESCRIPTION = dalraRa.Common.RMW.GetStr("IDS_GENERATES_A_BATCH_OF", typeof(BABatchReportsBuilder));
            m_onlineReportsBuilder = new OnlineReportsBuilder(this);
        }

        private OnlineReportsBuilder m_onlineReportsBuilder;

        #region BAReportsBuilder members

        /// <summary>
        /// Works in two passes over the builders: first every input's data is calculated and saved,
        /// then every builder renders, so no builder runs before all calculated data exists.
        /// </summary>
        protected override IStringArray BuildInternal()
        {
            _onlineResults.Clear();
            // Online templates go to a separate task that runs alongside the local work; a null
            // task means nothing online was started.
            var onlineTask = m_onlineReportsBuilder.BeginOnlineReports();
            if (onlineTask != null)
            {
                onlineTask.Start();
            }
            try
            {
                Trace("Get list of reports and create fields collection", "dalraRa.ReportingRuntime", TraceLevel.Verbose);

                dalraRa.Common.ReportTemplateMetadata[] templates = ReportFrameworkUtilities.ReadReportTemplates(ReportTemplates, m_insertMap);
                var templateInfos = new TemplateInfo[templates.Length];
                // Each template keeps its template metadata, the fusion metadata read from its
                // folder, and a fresh container over the same folder, since the reader's own
                // container is disposed right after reading.
                for (int i = 0; i < templates.Length; i++)
                {
                    var templateInfo = new TemplateInfo();
                    templateInfo.TemplateMeta = templates[i];
                    using (var fusionReader = new MetadataReader(new FileBasedFileContainer(templates[i].FolderPath), new dalraRa.Common.DesktopBdsService()))
                        templateInfo.FusionMeta = fusionReader.ReadToEnd();
                    // With InsertMap the demographic map series is loaded into the fusion metadata
                    // before any input uses it.
                    if (InsertMap)
                        Compatibility100.LoadDemographicMapSeries(templateInfo.FusionMeta, templateInfo.TemplateMeta);
                    templateInfo.Directory = new FileBasedFileContainer(templates[i].FolderPath);
                    templateInfos[i] = templateInfo;
                }

                // Each input gets a 100-unit phase and there is one input per template and
                // boundary, so the calculations fill about nine tenths of the range; in integer
                // math 2 templates and 3 boundaries give 600 calculation units within a range of
                // 6000 / 9 = 666.
                dalraRa.Common.ProgressorUtilities.SetRange(TrackCancel, 0, templates.Length * BoundaryInfos.Count * 100 * 10 / 9);
                // Running progress position, advanced by 100 for each calculated input.
                int trackCancelValue = 0;

                //This array will be the output
                m_reports = new StrArrayClass();

                // With no templates nothing is prepared or run, and only online results can reach
                // the returned list.
                if (templates.Length > 0)
                {
                    List<ReportBuilder> builders = null;
                    // Single and stitched modes fall back to simpler groupings when there is only
                    // one template or one boundary; see the Prepare methods.
                    switch (m_outputType)
                    {
                        case esriBAReportFrameworkOutputType.INDIVIDUAL_REPORT_FILES:
                            builders = PrepareForIndividualReports(templateInfos);
                            break;
                        case esriBAReportFrameworkOutputType.SINGLE_REPORT_FILE:
                            builders = PrepareForSingleReport(templateInfos);
                            break;
                        case esriBAReportFrameworkOutputType.STITCHED_REPORT_FILES_BY_REPORT_TYPE:
                            builders = PrepareForStitchingByReport(templateInfos);
                            break;
                        case esriBAReportFrameworkOutputType.STITCHED_REPORT_FILES_BY_BOUNDARY:
                            builders = PrepareForStitchingByBoundary(templateInfos);
                            break;
                    }

                    // Keyed by boundary; when several templates are run, the entry for a boundary
                    // ends up holding the data of the last input processed for it.
                    Dictionary<IBoundaryInfo, ReportDataForAppending> reportDataForAppending = null;
                    if (this.AddRptDataToBoundary)
                        reportDataForAppending = new Dictionary<IBoundaryInfo, ReportDataForAppending>(this.BoundaryInfos.Count);

                    foreach (var builder in builders)
                    {
                        foreach (ReportInput input in builder.Templates)
                        {
                            // The tag set in AddReportInput carries this input's boundary and both
                            // metadata objects.
                            var tag = (ReportInputTag)input.Tag;
                            DesktopReportDataSource desktopReportDataSource = input.DataSource;

                            // Copies the template's files into this input's data directory,
                            // passing the names of the fusion metadata's static images.
                            ReportFrameworkUtilities.CopyTemplateFiles(input.Files, desktopReportDataSource.Directory, tag.FusionMeta.StaticImages.Select(i => i.Name));

                            // Applies this input's boundary and the data feature class to the
                            // fusion metadata before the calculator is built from it.
                            Compatibility100.SetParameters(tag.FusionMeta, tag.BoundaryInfo, this.DataFeatureClass);

                            using (var reportCalculator = new FusionReportCalculator(tag.FusionMeta))
                            {
                                reportCalculator.AnalysisExtent = this.AnalysisExtent;
                                // Arguments are evaluated left to right, so the phase runs from
                                // the old position to the old position plus 100 while the position
                                // is advanced: the first input gets 0 to 100, the second 100 to
                                // 200.
                                reportCalculator.TrackCancel = dalraRa.Common.ProgressorUtilities.StartPhase(this.TrackCancel, trackCancelValue, trackCancelValue += 100);
                                reportCalculator.Execute(desktopReportDataSource);
                                if (this.AddRptDataToBoundary)
                                {
                                    string dir;
                                    // Appending needs a file-system directory; a data source
                                    // located in a repository makes the build throw here.
                                    if (desktopReportDataSource.Directory is IDirectory)
                                        dir = ((IDirectory)desktopReportDataSource.Directory).Directory;
                                    else
                                        throw new dalraRa.Common.NotImplementedForServerRepositoryException();

                                    // Saves the calculated tables into the data directory and
                                    // pairs them with the template's calculated summarizations for
                                    // name-to-alias lookup.
                                    reportDataForAppending[tag.BoundaryInfo] = new ReportDataForAppending(
                                        desktopReportDataSource.SaveITables(tag.TemplateMeta, dir, false),
                                        tag.TemplateMeta.CalculatedSummarizations);
                                    // Both branches end by saving the data source, so the builders
                                    // find calculated data when they run.
                                    desktopReportDataSource.Save();
                                }
                                else
                                    desktopReportDataSource.Save();
                            }

                        }
                    }

                    // Reorders the collected data to match BoundaryInfos index by index.
                    if (this.AddRptDataToBoundary)
                    {
                        DataForAppending = new ReportDataForAppending[BoundaryInfos.Count];
                        for (int i = 0; i < BoundaryInfos.Count; i++)
                            DataForAppending[i] = reportDataForAppending[BoundaryInfos.GetItem(i)];
                    }

                    dalraRa.Common.ProgressorUtilities.SetMessage(TrackCancel, res.localization.IDS_GENERATE_REPORT);
                    // Second pass: each builder renders its inputs into the outputs added by
                    // CreateReportBuilder.
                    foreach (var builder in builders)
                        builder.Run();
                }
            }
            finally
            {
                // Runs even when the local work throws: the online task, if any, is awaited, and
                // the output list is created here if the failure came before it was.
                if (onlineTask != null)
                {
                    onlineTask.Wait();
                    _onlineResults = onlineTask.Result;
                    if (m_reports == null)
                        m_reports = new StrArrayClass();

                    // Entries with an Error stay in _onlineResults for GetOnlineResults but are
                    // left out of the returned paths.
                    foreach (var r in _onlineResults)
                        if (r.Error == null)
                            m_reports.Add(r.Result);
                }
            }
            return m_reports;
        }

        /// <summary>
        /// Returns the online results of the latest build, failed ones included.
        /// </summary>
        public List<OnlineReportsBuilder.ReportExecutionInfo> GetOnlineResults()
        {
            return _onlineResults;
        }

        /// <summary>
        /// base.Init runs Validate first, so the defaults set here come after validation, which is
        /// why only the area ID field is required there.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            Trace("Initialization -- begin", "dalraRa.ReportingRuntime", TraceLevel.Verbose);

            for (int i = 0; i < BoundaryInfos.Count; i++)
            {
                IBoundaryInfo boundaryInfo = BoundaryInfos.GetItem(i);
                // A missing area description field falls back to AREA_DESC.
                if (string.IsNullOrEmpty(boundaryInfo.AreaDescField))
                    boundaryInfo.AreaDescField = "AREA_DESC";

                string storeNameField = boundaryInfo.StoreNameField;
                // An empty or "none" store name field is replaced by the name field found in the
                // feature class metadata.
                if (string.IsNullOrEmpty(storeNameField) || storeNameField == "<none>" || storeNameField == dalraRa.Common.WizardUtilities.NoneStringLowercased)
                {
                    var metadataValues = new dalraRa.Common.MetadataValues(boundaryInfo.FeatureClass);
                    boundaryInfo.StoreNameField = metadataValues.NameField;
                }
            }

            for (int i = 0; i < BoundaryInfos.Count; i++)
            {
                IBoundaryInfo boundaryInfo = BoundaryInfos.GetItem(i);
                // The layer, when present, is checked instead of the feature class.
                IDataset dataset = boundaryInfo.Layer != null ? (IDataset)boundaryInfo.Layer : (IDataset)boundaryInfo.FeatureClass;
                int numOfRecords = -1;
                // A boundary set with no features inside the analysis extent stops the whole
                // build; otherwise its record count is stored on the boundary.
                if (!ReportFrameworkUtilities.CheckBoundariesInExtent(dataset, boundaryInfo.UseSelectedFeatures, m_analysisExtent, out numOfRecords))
                    throw new dalraRa.Common.BAGPUserInfoException(esriBACommonExceptions.IDS_EXCEPTION_BOUNDARIES_OUT_OF_EXTENT);
                boundaryInfo.NumOfRecords = numOfRecords;
            }

            Trace("Initialization -- end", "dalraRa.ReportingRuntime", TraceLevel.Verbose);
        }

        /// <summary>
        /// Checks each boundary, then the templates, then the data source and output folder,
        /// throwing on the first problem found.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            for (int i = 0; i < BoundaryInfos.Count; i++)
            {
                IBoundaryInfo boundaryInfo = BoundaryInfos.GetItem(i);
                // Each boundary needs a feature class, or a layer that is a feature layer with a
                // feature class.
                if (boundaryInfo == null || boundaryInfo.FeatureClass == null && boundaryInfo.Layer == null)
                    throw new dalraRa.Common.BAGPException(esriBACommonExceptions.IDS_EXCEPTION_BOUNDARY_LAYER_NOT_SET);

                IFeatureClass featureClass = boundaryInfo.FeatureClass;
                if (featureClass == null)
                {
                    var featureLayer = boundaryInfo.Layer as IFeatureLayer;
                    if (featureLayer != null)
                    {
                        featureClass = featureLayer.FeatureClass;
                        if (featureClass == null)
                            throw new dalraRa.Common.BAGPException(esriBACommonExceptions.IDS_EXCEPTION_LAYER_HAS_NO_FEATURE_CLASS);
                    }
                    else
                        throw new dalraRa.Common.BAGPException(esriBACommonExceptions.IDS_EXCEPTION_LAYER_IS_NOT_FEATURE_LAYER);
                }

                // Boundaries must be polygons; only the area ID field must exist, the other five
                // are listed but not required.
                ValidateFeatureClass(featureClass, esriGeometryType.esriGeometryPolygon,
                    new string[] { boundaryInfo.AreaIDField, boundaryInfo.AreaDescField, boundaryInfo.RingIDField, boundaryInfo.StoreIDField, boundaryInfo.StoreNameField, boundaryInfo.WeightField },
                    new bool[] { true, false, false, false, false, false });
            }

            ValidateReportTemplates(ReportTemplates);

            // Stays true when every template is online, and also when there are no templates at
            // all, which skips the data source check.
            bool onlineTemplatesOnly = true;
            for (int i = 0; i < ReportTemplates.Count; i++)
            {
                if (!OnlineReportsBuilder.IsOnlineTemplateName(ReportTemplates.get_Element(i)))
                {
                    onlineTemplatesOnly = false;
                    break;
                }
            }

            // Local templates need the data feature class to be a BDS feature class.
            if (!onlineTemplatesOnly && !dalraRa.Common.Utilities.IsFeatureClassBDS(m_dataFC))
                throw new dalraRa.Common.BAGPException(esriBACommonExceptions.IDS_EXCEPTION_INVALID_DATA_SOURCE);

            if (string.IsNullOrEmpty(OutputFolder))
                throw new dalraRa.Common.BAGPException(esriBACommonExceptions.IDS_EXCEPTION_EMPTY_OUTPUT_PATH);

            // A relative path is rejected by ValidatePath.
            ValidatePath(OutputFolder);
        }

        private void FixStitchedByReport(BoundaryData[] calculatedData)
        {
            int minStoreId = 0;

            for (int i = 0; i < BoundaryInfos.Count; i++)
            {
                foreach (var layerInfo in calculatedData[i].LayerInfo)
                    layerInfo.AreaId = string.Format("({0}) {1}", i + 1, layerInfo.AreaId);

                var storeIdsMapping = new SortedList<string, int>();
                var storeIdRegister = new SortedList<int, bool>();
                int prevMinStoreId = int.MaxValue;
                foreach (var layerInfo in calculatedData[i].LayerInfo)
                {
                    int numStoreId = -1;
                    try
                    {
                        numStoreId = int.Parse(layerInfo.StoreId);
                    }
                    catch
                    { }

                    storeIdsMapping[layerInfo.StoreId] = numStoreId;
                    storeIdRegister[numStoreId] = true;

                    if (numStoreId >= 0 && numStoreId < prevMinStoreId)
                        prevMinStoreId = numStoreId;
                }

                int delta = minStoreId - prevMinStoreId;
                prevMinStoreId = minStoreId;

                //переделка идентификаторов для предыдущих участков
                var newMapping = new SortedList<string, int>();
                foreach (string oldId in storeIdsMapping.Keys)
                {
                    int id = storeIdsMapping[oldId];
                    if (id < 0)
                    {
                        while (storeIdRegister.ContainsKey(prevMinStoreId))
                            prevMinStoreId++;
                        id = prevMinStoreId;
                        prevMinStoreId++;
                    }
                    else
                        id += delta;

                    newMapping[oldId] = id;
                    if (id >= minStoreId)
                        minStoreId = id + 1;
                }

                //переименование в идентификаторах
                foreach (var layerInfo in calculatedData[i].LayerInfo)
                    layerInfo.StoreId = newMapping[layerInfo.StoreId].ToString();
            }
        }

        /// <summary>
        /// One builder per template and boundary, templates in the outer loop, each named "template
        /// - boundary", with its data placed directly in the output location because the
        /// subdirectory is null.
        /// </summary>
        private List<ReportBuilder> PrepareForIndividualReports(TemplateInfo[] templateInfos)
        {
            var result = new List<ReportBuilder>();

            foreach (var templateInfo in templateInfos)
            {
                for (int i = 0; i < BoundaryInfos.Count; i++)
                {
                    var boundaryInfo = BoundaryInfos.GetItem(i);

                    ReportBuilder builder;
                    object outputPath;
                    var itemName = GetItemName(templateInfo.Directory.Name, boundaryInfo.GetName());
                    CreateReportBuilder(itemName, out builder, out outputPath);
                    result.Add(builder);

                    AddReportInput(builder, templateInfo, outputPath, null, boundaryInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Falls back when one side has a single item: one template leads to stitching by report,
        /// one boundary to stitching by boundary, and one of each ends up, through stitching by
        /// report, as a single individual report. Otherwise one builder named "Stitched - Multiple
        /// Sites" takes every template and boundary pair, each in its own subdirectory.
        /// </summary>
        private List<ReportBuilder> PrepareForSingleReport(TemplateInfo[] templateInfos)
        {
            if (templateInfos.Length == 1)
                return PrepareForStitchingByReport(templateInfos);

            if (BoundaryInfos.Count == 1)
                return PrepareForStitchingByBoundary(templateInfos);

            var result = new List<ReportBuilder>();

            ReportBuilder builder;
            object outputPath;

            var itemName = GetItemName(Stitched, MultipleSites);
            CreateReportBuilder(itemName, out builder, out outputPath);
            result.Add(builder);

            foreach (var templateInfo in templateInfos)
            {
                for (int i = 0; i < BoundaryInfos.Count; i++)
                {
                    var boundaryInfo = BoundaryInfos.GetItem(i);
                    AddReportInput(builder, templateInfo, outputPath, GetItemName(templateInfo.Directory.Name, boundaryInfo.GetName()), boundaryInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// With one boundary this is the same as individual reports; otherwise one builder per
        /// template named "template - Multiple Sites", holding one input per boundary, each in its
        /// own subdirectory.
        /// </summary>
        private List<ReportBuilder> PrepareForStitchingByReport(TemplateInfo[] templateInfos)
        {
            if (BoundaryInfos.Count == 1)
                return PrepareForIndividualReports(templateInfos);

            var result = new List<ReportBuilder>();
            foreach (var templateInfo in templateInfos)
            {
                var reportTitle = templateInfo.Directory.Name;

                ReportBuilder builder;
                object outputPath;

                var itemName = GetItemName(reportTitle, MultipleSites);
                CreateReportBuilder(itemName, out builder, out outputPath);
                result.Add(builder);

                for (int i = 0; i < BoundaryInfos.Count; i++)
                {
                    var boundaryInfo = BoundaryInfos.GetItem(i);

                    AddReportInput(builder, templateInfo, outputPath, GetItemName(reportTitle, boundaryInfo.GetName()), boundaryInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// With one template this is the same as individual reports; otherwise one builder per
        /// boundary named "Stitched - boundary", holding one input per template.
        /// </summary>
        private List<ReportBuilder> PrepareForStitchingByBoundary(TemplateInfo[] templateInfos)
        {
            if (templateInfos.Length == 1)
                return PrepareForIndividualReports(templateInfos);

            var result = new List<ReportBuilder>();

            for (int i = 0; i < BoundaryInfos.Count; i++)
            {
                var boundaryInfo = BoundaryInfos.GetItem(i);

                ReportBuilder builder;
                object outputPath;

                var itemName = GetItemName(Stitched, boundaryInfo.GetName());
                CreateReportBuilder(itemName, out builder, out outputPath);
                result.Add(builder);

                foreach (var templateInfo in templateInfos)
                    AddReportInput(builder, templateInfo, outputPath, GetItemName(templateInfo.Directory.Name, boundaryInfo.GetName()), boundaryInfo);
            }
            return result;
        }

        /// <summary>
        /// Per-template data loaded once in BuildInternal and copied into every input built from
        /// that template.
        /// </summary>
        private struct TemplateInfo
        {
            public FusionReportMeta FusionMeta { get; set; }
            public FileContainer Directory { get; set; }
            public dalraRa.Common.ReportTemplateMetadata TemplateMeta { get; set; }
        }

        /// <summary>
        /// Attached to each ReportInput so the calculation pass can recover its boundary and
        /// metadata.
        /// </summary>
        private class ReportInputTag
        {
            public ReportInputTag(BoundaryInfo boundaryInfo, dalraRa.Common.ReportTemplateMetadata templateMeta, FusionReportMeta fusionMeta)
            {
                BoundaryInfo = boundaryInfo;
                FusionMeta = fusionMeta;
                TemplateMeta = templateMeta;
            }

            public BoundaryInfo BoundaryInfo { get; private set; }
            public FusionReportMeta FusionMeta { get; private set; }
            public dalraRa.Common.ReportTemplateMetadata TemplateMeta { get; private set; }
        }

        /// <summary>
        /// For example "Income" and "Site 1" give "Income - Site 1"; a null or empty boundary name
        /// returns the template title alone.
        /// </summary>
        private static string GetItemName(string templateTitle, string boundaryName)
        {
            if (string.IsNullOrEmpty(boundaryName))
                return templateTitle;
            else
                return string.Format("{0} - {1}", templateTitle, boundaryName);
        }

        /// <summary>
        /// Creates one ReportBuilder and decides where it writes. With OutputItem set, a clone of
        /// it gets an unused item name in the project's Reports folder, and each format becomes a
        /// repository output. Otherwise the folder path comes from GetFreeFilename for the item
        /// name, a file output is added per format, report metadata describing the exports is
        /// written there, and the folder is added to m_reports, which must already exist.
        /// </summary>
        private void CreateReportBuilder(string reportItemName, out ReportBuilder builder, out object outputPath)
        {
            builder = new ReportBuilder();
            builder.ReportStyle = ReportStyle;

            FolderItemPath folderItemPath = null;
            if (OutputItem != null)
                folderItemPath = OutputItem.Clone();

            string outputFolder = OutputFolder;
            bool isRepo = folderItemPath != null;
            dalraRa.Common.ReportMetadata reportMeta = null;

            if (isRepo)
            {
                var outputReports = Repository2.Workspaces[folderItemPath.Workspace].Projects[folderItemPath.Project].Folders[CATEGORY];
                folderItemPath.Item = outputReports.GetUnusedItemName(reportItemName);
                outputPath = folderItemPath;
            }
            else
            {
                outputFolder = dalraRa.Common.IOUtilities.GetFreeFilename(outputFolder, reportItemName);
                outputPath = outputFolder;
                reportMeta = new dalraRa.Common.ReportMetadata();
                reportMeta.Report.Title = Path.GetFileName(outputFolder);
            }
            // Without ReportFormats only pdf is produced.
            foreach (var format in ReportFormats ?? new string[] { "pdf" })
            {
                IReportOutput output;
                if (isRepo)
                    output = new RepositoryOutput { Path = folderItemPath, Format = format };
                else
                    output = dalraRa.ReportTemplates.FileOutput.Create(outputFolder, format, ReportStyle);
                builder.Outputs.Add(output);

                if (reportMeta != null)
                {
                    var pdfFileName = Path.GetFileName(((dalraRa.ReportTemplates.FileOutput)output).Path);
                    // Report.FileName is overwritten for each format, so it ends with the last
                    // format's file name, while every format gets its own ExportedReport entry.
                    reportMeta.Report.FileName = pdfFileName;
                    reportMeta.ExportedReports.Add(new dalraRa.Common.ReportMetadata.ExportedReport { Format = format, FileName = pdfFileName, Style = ReportStyle });
                }
            }
            if (reportMeta != null)
                reportMeta.Serialize(outputFolder);

            // Only file-system outputs are added to the returned list.
            if (!isRepo)
                m_reports.Add(outputFolder);
        }

        /// <summary>
        /// The type of outputPath, as made by CreateReportBuilder, decides how the data location is
        /// set: a repository path takes the subdirectory as is, while a folder path gets a free
        /// subfolder for the subdirectory or, with none, the folder itself.
        /// </summary>
        private void AddReportInput(ReportBuilder builder, TemplateInfo templateInfo, object outputPath, string subdirectory, IBoundaryInfo boundaryInfo)
        {
            var input = new ReportInput();
            // The boundary is cast to the concrete BoundaryInfo, so any other IBoundaryInfo
            // implementation causes an InvalidCastException.
            input.Tag = new ReportInputTag((BoundaryInfo)boundaryInfo, templateInfo.TemplateMeta, templateInfo.FusionMeta);
            input.TocTitle = templateInfo.FusionMeta.Title;
            input.Initialize(templateInfo.Directory, null, CreateReportDataSource(templateInfo));

            builder.Templates.Add(input);

            if (outputPath is FolderItemPath)
                input.DataSource.SetLocation((FolderItemPath)outputPath, subdirectory);
            else if (outputPath is string)
            {
                string subdirectoryPath;
                if (!string.IsNullOrEmpty(subdirectory))
                    subdirectoryPath = dalraRa.Common.IOUtilities.GetFreeFilename((string)outputPath, subdirectory);
                else
                    subdirectoryPath = (string)outputPath;
                input.DataSource.SetLocation(subdirectoryPath);
            }
            else
                throw new ArgumentException("outputPath");
        }

        /// <summary>
        /// Only template folders holding report.xml are accepted; the data source is built from the
        /// template metadata.
        /// </summary>
        private static DesktopReportDataSource CreateReportDataSource(TemplateInfo templateInfo)
        {
            if (templateInfo.Directory.Contains("report.xml"))
                return new CompatibleHtmlExtDataSource(templateInfo.TemplateMeta);
            else
                throw new ArgumentException("There is no report template at specified location");
        }
                
        #endregion
    }

    /// <summary>
    /// Calculated tables for one boundary, with an ordinal map from calculated summarization names
    /// to their aliases.
    /// </summary>
    public class ReportDataForAppending
    {
        public ReportDataForAppending(IEnumerable<ITable> tables, IBDSSummarizations calcSumms)
        {
            // The tables are copied into a new list; a null summarization set gives an empty map,
            // and duplicate names make ToDictionary throw.
            Tables = new List<ITable>(tables);
            if (calcSumms != null)
                Name2Alias = (new dalraRa.Common.BDSSummarizationCollection(calcSumms)).ToDictionary(s => s.Name, s => s.Alias, StringComparer.Ordinal);
            else
                Name2Alias = new Dictionary<string, string>(StringComparer.Ordinal);
        }

        public List<ITable> Tables { get; private set; }

        public Dictionary<string, string> Name2Alias {get; private set;}
    }
}
