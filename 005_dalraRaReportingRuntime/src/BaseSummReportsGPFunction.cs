/*
 * Provides the shared geoprocessing-tool logic for summary reports run over a boundary layer and a
 * data layer. The tool's parameter list is built by walking an ordered list of parameter kinds,
 * while subclasses supply the boundary and data layer parameters, the data layer check and the
 * available templates. Validate accepts the boundary either as a polygon layer or, when that test
 * fails, as a territory design layer, and it keeps the territory layer it found between calls so
 * it can notice when the user switches layers. InitFunction turns the validated values into a
 * boundary description, and then ReadReportTemplates and SaveRPTFiles load the chosen templates
 * and write the reports, deleting them if writing fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using Common = dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Abstract base for summary report tools; a subclass must supply the boundary and data layer
    /// parameters, a data layer check and the list of templates that fit a given data layer.
    /// </summary>
    [ComVisible(false)]
    public abstract class BaseSummReportsGPFunction : BaseReportsGPFunction
    {
        #region Private declarations
        // data layer parameter
        private IGPParameter m_dataLayerParameter = null;
        /// <summary>
        /// Cached name of the subclass's data layer parameter, used to look that parameter up
        /// during validation and as the parent parameter of the templates list.
        /// </summary>
        private string m_dataLayerParameterName = null;

        // boundary layer parameter
        private IGPParameter m_boundaryLayerParameter = null;

        // errors
        protected readonly string ERR_AREAID_FIELD;
        /// <summary>
        /// Localized message texts; readonly, so they can only be filled in the constructor, which
        /// loads each from resources under its own key.
        /// </summary>
        protected readonly string ERR_EMPTY_PARAM;
        protected readonly string ERR_REPORT_TEMPLATES;
        protected readonly string ERR_OUT_FOLDER;

        // progress messages
        protected readonly string MSG_CREATE_FIELD_COLL;
        /// <summary>
        /// Progress texts; of these, only MSG_WRITE_REPORT_FILE is used in this class, by
        /// SaveRPTFiles, and the rest are available to subclasses.
        /// </summary>
        protected readonly string MSG_INIT_DEMO_CALC;
        protected readonly string MSG_CALC_DEMO_VALUES;
        protected readonly string MSG_CREATE_REPORT_TABLES;
        protected readonly string MSG_CREATE_REPORT_IMAGES;
        protected readonly string MSG_WRITE_REPORT_FILE;

        #endregion

        #region Public constants
        // input parameters
        public const string IN_BOUNDARY_LAYER = "InputFeatureLayer";
        public const string IN_USE_SELECTED = "UseSelectedFeatures";
        public const string IN_AREAID_FIELD = "IDField";
        public const string IN_STOREID_FIELD = "StoreIDField";
        public const string IN_RINGID_FIELD = "RingIDField";
        public const string IN_REPORT_TEMPLATES = "ReportTemplates";
        public const string OUT_FOLDER = "OutputFolder";
        public const string IN_INSERT_MAP = "InsertMap";
        public const string OUTPUT_REPORT_TYPE = "ReportsOutputReportType";
        public const string SUMMARIZATION_OPTIONS = "SummarizationOptions";
        public const string IN_STORE_NAME_FIELD = "StoreNameField";

        // output reports type
        public const string INDIVIDUAL_FEATURES = "INDIVIDUAL_FEATURES";
        public const string WHOLE_LAYER = "WHOLE_LAYER";
        public const string BOTH_FEATURES_AND_LAYER = "BOTH_FEATURES_AND_LAYER";
        public const string REPORT_PER_BOUNDARY = "REPORT_PER_BOUNDARY";
        public const string SINGLE_REPORT = "SINGLE_REPORT";
        public const string TERRITORY_LEVEL = "TERRITORY_LEVEL";

        public const string OUT_REPORTS_LIST = "OutputReportsList";
        /// <summary>
        /// Display name of the reports list output, read from resources once when the type is first
        /// used.
        /// </summary>
        public static string OUT_REPORTS_LIST_DISP = RMW.GetStr("IDS_OUT_REPORTS_LIST_DISP", typeof(BaseSummReportsGPFunction));

        /// <summary>
        /// Base name for the reports list file; the parameter builder asks IOUtilities for a free
        /// name built from it in the default report folder.
        /// </summary>
        public const string REPORT_LIST_DEFAULT_FILENAME = "Reports_list.txt";
        #endregion

        #region Protected Declarations
        //parameters indices in GP function definition
        protected enum BAReportsGPParams
        {
            /// <summary>
            /// Each member names one kind of parameter; ParamsOrder lists them in the order they
            /// are added, and ParameterInfo adds one tool parameter for each listed member.
            /// </summary>
            esriBARGPPBoundaryLayer,
            esriBARGPPAreaIDField,
            esriBARGPPStoreIDField,
            esriBARGPPRingIDField,
            esriBARGPPUseSelectedFeatures,
            esriBARGPPDataLayer,
            esriBARGPPReportTemplates,
            esriBARGPPOutputFolder,
            esriBARGPPInsertMap,
            esriBARGPPReportType,
            esriBARGPPTerritoryLevels,
            esriBARGPPSummOptions,
            esriBARGPPStoreNameField,
            esriBAGPReportsListFileName,
            esriBAGPPReportFormats
        }

        /// <summary>
        /// Template names chosen in the templates parameter, filled by ReadReportTemplates and kept
        /// at the same index as the metadata array it returns.
        /// </summary>
        protected string [] m_reportTemplates = null;
        /// <summary>
        /// Output report folders from the last SaveRPTFiles call, exposed through ResultReports;
        /// stays null until reports have been written.
        /// </summary>
        protected string [] m_reports = null;

        /// <summary>
        /// Set from the public UseAnalysisExtent property and passed to the extent check in
        /// InitFunction.
        /// </summary>
        protected string m_inReportsFolder = "";
        protected bool m_useAnalysisExtent = true;
        protected string m_AreaDescField = "";// name of description field in boundaries; empty if not used
        protected string m_storeNameField = "";
        /// <summary>
        /// Only stored by the AddRptDataToBoundary setter in this class; subclasses read it.
        /// </summary>
        protected bool m_AddRptDataToBoundary = false;

        /// <summary>
        /// Default report folder, set when the output folder parameter is built; the reports list
        /// file name and the output folder check in Validate both depend on it.
        /// </summary>
        protected string m_defaultDirectoryPath = null;

        /// <summary>
        /// True once InitFunction finds no plain feature class behind the boundary parameter, which
        /// makes it read boundary fields from the territory level instead of from the field
        /// parameters.
        /// </summary>
        protected bool m_isTDLayer = false;
         /// <summary>
         /// Name of the territory level chosen in InitFunction; an empty parameter value is
         /// replaced with the name of the last level.
         /// </summary>
         protected string m_territoryLavel = "";
        /// <summary>
        /// Enum form of the summarization string, set in InitFunction and copied onto the boundary
        /// description.
        /// </summary>
        protected BAInterfaces.esriBAReportSummarizationOptions m_summarizationOptions;

        //territory design layers
        protected Interop.TerritoryDesign.ITDLayer m_atdLayer = null;
        /// <summary>
        /// Territory layer last seen by Validate, with a flag that is true when the latest call
        /// found a different one; both persist between validation calls.
        /// </summary>
        protected bool m_isChangeTDLayer = false;

        // additional parameters
        protected Dictionary<string, IReportTemplateMetadata> reportMetadataCache = new Dictionary<string, IReportTemplateMetadata>();

        /// <summary>
        /// Boundary description rebuilt from scratch by each InitFunction call.
        /// </summary>
        protected IBoundaryInfo3 m_boundary = null;
        protected bool isLastDataLayerValidationError = false;
        /// <summary>
        /// Exposed through OutDataFeatureClass for callers and subclasses to set and read.
        /// </summary>
        protected IFeatureClass outDataFeatureClass = null;
        /// <summary>
        /// Output report type string, read at the end of InitFunction.
        /// </summary>
        protected string m_outputType;
        #endregion

        /// <summary>
        /// Reads the two abstract parameter properties once and caches them; a subclass that
        /// returns null from either gets a BAException at construction.
        /// </summary>
        protected BaseSummReportsGPFunction()
        {
            m_dataLayerParameter = DataLayerParameter;
            if (m_dataLayerParameter == null)
                throw new BAException("Incorrect value for DataLayerParameter received from the inherited class");
            // The name is captured here so later lookups do not have to go back to the property.
            m_dataLayerParameterName = m_dataLayerParameter.Name;

            m_boundaryLayerParameter = BoundaryLayerParameter;
            if (m_boundaryLayerParameter == null)
                throw new BAException("Incorrect value for BoundaryLayerParameter received from the inherited class");
            
            // Each message is resolved through the resource helper with this base type as its
            // resource context, so subclasses share the same texts.
            ERR_EMPTY_PARAM = dalraRa.Common.RMW.GetStr("IDS_ERR_EMPTY_PARAM",
                                         typeof(BaseSummReportsGPFunction));
            ERR_AREAID_FIELD = dalraRa.Common.RMW.GetStr("IDS_ERR_AREAID_FIELD",
                                         typeof(BaseSummReportsGPFunction));
            ERR_REPORT_TEMPLATES = dalraRa.Common.RMW.GetStr("IDS_ERR_REPORT_TEMPLATES", typeof(BaseSummReportsGPFunction));
            ERR_OUT_FOLDER = dalraRa.Common.RMW.GetStr("IDS_ERR_OUT_FOLDER",
                                         typeof(BaseSummReportsGPFunction));

            MSG_CREATE_FIELD_COLL = dalraRa.Common.RMW.GetStr("IDS_MSG_CREATE_FIELD_COLL",
                                                typeof(BaseSummReportsGPFunction));
            MSG_INIT_DEMO_CALC = dalraRa.Common.RMW.GetStr("IDS_MSG_INIT_DEMO_CALC",
                                             typeof(BaseSummReportsGPFunction));
            MSG_CALC_DEMO_VALUES = dalraRa.Common.RMW.GetStr("IDS_MSG_CALC_DEMO_VALUES",
                                               typeof(BaseSummReportsGPFunction));
            MSG_CREATE_REPORT_TABLES = dalraRa.Common.RMW.GetStr("IDS_MSG_CREATE_REPORT_TABLES",
                                                  typeof(BaseSummReportsGPFunction));
            MSG_CREATE_REPORT_IMAGES = dalraRa.Common.RMW.GetStr("IDS_MSG_CREATE_REPORT_IMAGES",
                                                  typeof(BaseSummReportsGPFunction));
            MSG_WRITE_REPORT_FILE = dalraRa.Common.RMW.GetStr("IDS_MSG_WRITE_REPORT_FILE",
                                                   typeof(BaseSummReportsGPFunction));
        }

        //abstract methods
        protected abstract string[] GetReportTemplates(IDataset dataLayer);

        /// <summary>
        /// Returned objects are added as-is to the parameter list, so their names must match the
        /// constants this class looks them up by, such as IN_BOUNDARY_LAYER.
        /// </summary>
        protected abstract IGPParameter BoundaryLayerParameter { get; }
        protected abstract IGPParameter DataLayerParameter { get; }

        /// <summary>
        /// Called from Validate on every pass; returning false marks the data layer bad, and dataFC
        /// may be null on failure, in which case Validate tries to decode the layer itself.
        /// </summary>
        protected abstract bool ValidateDataLayer(bool updateValues, out IFeatureClass dataFC);

        #region Overriden methods
        /// <summary>
        /// Rebuilds the full parameter array on each access: clears the support object, then
        /// creates one parameter per entry of ParamsOrder and lets the support object rearrange
        /// them.
        /// </summary>
        public override IArray ParameterInfo
        {
            get
            {
                // Any exception while building is shown in an error dialog, and the parameters
                // built so far are still returned.
                try
                {
                    // remove any preexisting parameters
                    m_paramsSupport.Clear();

                    // build all the parameters
                    foreach (BAReportsGPParams pname in ParamsOrder)
                    {
                        // Parameters that depend on the boundary layer are linked to it by the
                        // IN_BOUNDARY_LAYER name, and the templates list is linked to the data
                        // layer by its cached name.
                        switch (pname)
                        {
                            case BAReportsGPParams.esriBARGPPBoundaryLayer:
                                m_paramsSupport.AddParameter(m_boundaryLayerParameter);
                                break;

                            // The area ID field follows the boundary parameter: it is optional
                            // when the boundary is optional, otherwise left as created.
                            case BAReportsGPParams.esriBARGPPAreaIDField:
                                IGPParameterEdit areaIDField = m_paramsSupport.CreateInputFieldParamWithoutOID(IN_AREAID_FIELD,
                                                             dalraRa.Common.RMW.GetStr("IDS_AREA_ID", this), IN_BOUNDARY_LAYER, null);
                                // Only the boundary's optional state is mirrored; a required
                                // boundary leaves the field parameter type untouched.
                                if (m_boundaryLayerParameter.ParameterType == esriGPParameterType.esriGPParameterTypeOptional)
                                    areaIDField.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                m_paramsSupport.AddParameter(areaIDField);
                                break;

                            // Store and ring ID fields are always optional, whatever type the
                            // boundary parameter has.
                            case BAReportsGPParams.esriBARGPPStoreIDField:
                                IGPParameterEdit storeIDField = m_paramsSupport.CreateInputFieldParamWithoutOID(IN_STOREID_FIELD,
                                                              dalraRa.Common.RMW.GetStr("IDS_STORE_ID2", this), IN_BOUNDARY_LAYER, null);
                                storeIDField.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                m_paramsSupport.AddParameter(storeIDField);
                                break;

                            case BAReportsGPParams.esriBARGPPRingIDField:
                                IGPParameterEdit ringIDField = m_paramsSupport.CreateInputFieldParamWithoutOID(IN_RINGID_FIELD,
                                                             dalraRa.Common.RMW.GetStr("IDS_RING_ID2", this), IN_BOUNDARY_LAYER, null);
                                ringIDField.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                m_paramsSupport.AddParameter(ringIDField);
                                break;

                            // The use-selected flag defaults to false and is tied to the boundary
                            // layer by name.
                            case BAReportsGPParams.esriBARGPPUseSelectedFeatures:
                                m_paramsSupport.AddParameter(
                                    m_paramsSupport.CreateInputBoolParam(IN_USE_SELECTED,
                                                     dalraRa.Common.RMW.GetStr("IDS_USE_SELECTED_FEATURES",
                                                                     this),
                                                     false),
                                    IN_BOUNDARY_LAYER);
                                break;

                            // Data layer parameter supplied by the subclass and cached in the
                            // constructor.
                            case BAReportsGPParams.esriBARGPPDataLayer: // data layer
                                m_paramsSupport.AddParameter(m_dataLayerParameter);
                                break;

                            // Multi-value string list whose choices are filled later by Validate
                            // from GetReportTemplates.
                            case BAReportsGPParams.esriBARGPPReportTemplates: // report templates
                                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputMultiValueParam(IN_REPORT_TEMPLATES,
                                                                    dalraRa.Common.RMW.GetStr("IDS_CREATE",
                                                                                    this),
                                                                    new GPStringTypeClass()
                                                            ),
                                    m_dataLayerParameterName);
                                break;

                            case BAReportsGPParams.esriBARGPPOutputFolder:
                                // Sets m_defaultDirectoryPath as a side effect, so OutputFolder
                                // must come before ReportsListFileName in ParamsOrder or the list
                                // file name is built from a null folder.
                                m_defaultDirectoryPath = ReportFrameworkUtilities.GetReportFolderPath();
                                IGPParameterEdit outputFolder = m_paramsSupport.CreateInputParam(OUT_FOLDER,
                                              dalraRa.Common.RMW.GetStr("IDS_OUTPUT", this),
                                              new DEFolderTypeClass(), m_defaultDirectoryPath);
                                m_paramsSupport.AddParameter(outputFolder);
                                break;

                            // Map insertion defaults to true; ReadReportTemplates turns off map
                            // insertion on templates when this is false.
                            case BAReportsGPParams.esriBARGPPInsertMap:
                                m_paramsSupport.AddParameter(m_paramsSupport.CreateInputBoolParam(IN_INSERT_MAP,
                                                             dalraRa.Common.RMW.GetStr("IDS_INSERT_MAP", this),
                                                             true));
                                break;

                            // Coded domain with two choices, per boundary or single report,
                            // defaulting to one report per boundary.
                            case BAReportsGPParams.esriBARGPPReportType:// output report type options
                                IGPCodedValueDomain outputReportTypeDomain = new GPCodedValueDomainClass();
                                outputReportTypeDomain.AddStringCode(REPORT_PER_BOUNDARY, REPORT_PER_BOUNDARY);
                                outputReportTypeDomain.AddStringCode(SINGLE_REPORT, SINGLE_REPORT);
                                IGPParameterEdit reportTypeParam = m_paramsSupport.CreateInputStringParam(OUTPUT_REPORT_TYPE, dalraRa.Common.RMW.GetStr("IDS_OUTPUT_REPORT_TYPE", this), outputReportTypeDomain,
                                    REPORT_PER_BOUNDARY);
                                reportTypeParam.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                m_paramsSupport.AddParameter(reportTypeParam);
                                break;

                            // Territory levels parameter; its choices are filled by Validate from
                            // the territory layer currently chosen as the boundary.
                            case BAReportsGPParams.esriBARGPPTerritoryLevels:
                                IGPParameterEdit terrLevelParam = m_paramsSupport.CreateInputTDLevelsParam(TERRITORY_LEVEL, IN_BOUNDARY_LAYER, dalraRa.Common.RMW.GetStr("IDS_TERROTORY_LEVEL", this));
                                terrLevelParam.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                m_paramsSupport.AddParameter(terrLevelParam);
                                break;

                            // Three summarization choices mapped to the enum in InitFunction; the
                            // default is individual features.
                            case BAReportsGPParams.esriBARGPPSummOptions:// summarization options
                                IGPCodedValueDomain iroDomain = new GPCodedValueDomainClass();
                                iroDomain.AddStringCode(INDIVIDUAL_FEATURES, INDIVIDUAL_FEATURES);
                                iroDomain.AddStringCode(WHOLE_LAYER, WHOLE_LAYER);
                                iroDomain.AddStringCode(BOTH_FEATURES_AND_LAYER, BOTH_FEATURES_AND_LAYER);
                                IGPParameterEdit termSummOptsParam = m_paramsSupport.CreateInputStringParam(SUMMARIZATION_OPTIONS, dalraRa.Common.RMW.GetStr("IDS_SUMMARIZATION_OPTIONS", this), iroDomain,
                                    INDIVIDUAL_FEATURES);
                                termSummOptsParam.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                m_paramsSupport.AddParameter(termSummOptsParam);
                                break;

                            // Optional store name field; when left empty, InitFunction falls back
                            // to the name field found in the boundary's metadata.
                            case BAReportsGPParams.esriBARGPPStoreNameField:
                                IGPParameterEdit storeNameField = m_paramsSupport.CreateInputFieldParamWithoutOID(IN_STORE_NAME_FIELD,
                                                            dalraRa.Common.RMW.GetStr("IDS_STORE_NAME_FIELD", this), IN_BOUNDARY_LAYER, null);
                                storeNameField.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                m_paramsSupport.AddParameter(storeNameField);
                                break;

                            case BAReportsGPParams.esriBAGPReportsListFileName:
                                // Asks for a free file name in the default report folder so an
                                // existing reports list is not offered as the default output.
                                string outFile = IOUtilities.GetFreeFilename( m_defaultDirectoryPath, REPORT_LIST_DEFAULT_FILENAME);
                                IGPParameterEdit outputReportsParam = m_paramsSupport.CreateOutputParam(OUT_REPORTS_LIST,
                                    OUT_REPORTS_LIST_DISP, new DEFileTypeClass(), outFile);
                                outputReportsParam.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                m_paramsSupport.AddParameter(outputReportsParam);
                                break;

                            // Optional multi-value list of output formats, with display order 99.
                            case BAReportsGPParams.esriBAGPPReportFormats:
                                IGPParameterEdit formats = m_paramsSupport.CreateInputMultiValueParam(IN_REPORT_FORMATS,
                                                            dalraRa.Common.RMW.GetStr("IDS_REPORT_FORMATS", this), new GPStringTypeClass());
                                formats.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
                                formats.DisplayOrder = 99;
                                m_paramsSupport.AddParameter(formats);
                                break;
                        }
                    }

                    // Called after all parameters are added so the support object can put them
                    // into its final order.
                    m_paramsSupport.RearrangeParameters();
                }
                catch (Exception e)
                {
                    MsgUtilities.ShowErrorDlg(e);
                }
                // Returned even after a failure, so the caller always gets an array.
                return m_paramsSupport.Parameters;
            }
        }

        /// <summary>
        /// Runs base validation, then checks the boundary (as polygons or as a territory layer),
        /// territory levels and use-selected, the data layer, the chosen templates and the output
        /// options, and returns the parameter messages.
        /// </summary>
        public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
        {
            // The wait cursor is disposed in finally, so it is removed even when validation
            // throws.
            IDisposable disposable = new WaitCursor();
            try
            {
                base.Validate(paramvalues, updateValues, envMgr);

                bool badParameters = false;
                bool rebuildAll = false;

                #region Check boundaries
                // A required boundary is tested for polygon geometry only when earlier checks have
                // not already marked it bad.
                if (m_boundaryLayerParameter.ParameterType == esriGPParameterType.esriGPParameterTypeRequired)
                {
                    if (!m_paramsSupport.IsParameterBad(IN_BOUNDARY_LAYER))
                    {
                        m_paramsSupport.TestGeometryType(
                            IN_BOUNDARY_LAYER,
                            new esriGeometryType[] { esriGeometryType.esriGeometryPolygon },
                            ref badParameters);
                    }
                }
                else // still check boundary layer and Area ID field if the boundary layer was set.
                {
                    // For an optional boundary, checks run only when the value decodes to a layer
                    // or feature class, so an empty optional boundary is accepted.
                    IFeatureLayer featureLayer;
                    IFeatureClass boundaryFc;
                    m_paramsSupport.DecodeFeatureLayer(IN_BOUNDARY_LAYER, out featureLayer, out boundaryFc);
                    if (featureLayer != null || boundaryFc != null)
                    {
                        m_paramsSupport.TestGeometryType(
                            IN_BOUNDARY_LAYER,
                            new esriGeometryType[] { esriGeometryType.esriGeometryPolygon },
                            ref badParameters);

                        // area id field parameter
                        string areaIDFieldName = m_paramsSupport.GetGPValueAsText(IN_AREAID_FIELD);
                        // A named area ID field is tested as a field; an empty or null one goes
                        // through the emptiness test instead.
                        if (areaIDFieldName != string.Empty && areaIDFieldName != null)
                        {
                            m_paramsSupport.TestFieldParameter(
                                IN_AREAID_FIELD,
                                ref badParameters);

                        }
                        else
                        {
                            m_paramsSupport.TestEmptiness(IN_AREAID_FIELD, ref badParameters);
                        }
                    }
                }
                // A failed boundary test may just mean the value is a territory design group
                // layer, so that case is tried before the error stands.
                if(badParameters)
                {
                    //check if IN_BOUNDARY_LAYER is TD layer 
                    IGroupLayer groupLayer;
                    try
                    {
                        // Decoding failures are treated as not being a territory layer rather than
                        // as errors.
                        groupLayer = m_paramsSupport.DecodeTDLayer(IN_BOUNDARY_LAYER);
                    }
                    catch
                    {// unpacking error
                        groupLayer = null;
                    }
                    if (groupLayer != null)
                    {
                        Interop.TerritoryDesign.ITDLayer curTDLayer = Common.Utilities.GetTerritoryLayerExtension(groupLayer);
                        // On the first territory layer seen, remember it so the next comparison
                        // reports no change.
                        if (m_atdLayer == null)
                            m_atdLayer = curTDLayer;
                        // Compares interface references: when the user picks a different territory
                        // layer, the flag later forces the level parameter back to its default.
                        if (curTDLayer != m_atdLayer)
                        {
                            m_atdLayer = curTDLayer;
                            m_isChangeTDLayer = true;
                        }
                        else
                            m_isChangeTDLayer = false;
                        // The earlier polygon failure is cleared so only the territory layer test
                        // decides; rebuildAll is set only if that test passes.
                        badParameters = false;
                        TestTDLayer(IN_BOUNDARY_LAYER, ref badParameters);
                        if (!badParameters)
                            rebuildAll = true;
                    }
                }
                else
                {
                    // Marks the boundary good to clear any message from an earlier pass.
                    m_paramsSupport.SetGoodParameter(IN_BOUNDARY_LAYER);
                }

                // Domain rebuilt on every pass, so the level choices always match the current
                // boundary value.
                IGPCodedValueDomain territoryLevelDomain = new GPCodedValueDomainClass();
                ILayer boundaryLayer = null;
                try
                {
                    // Decoding errors are swallowed; the extension lookup below then gets a null
                    // layer and no level choices are built.
                    boundaryLayer = m_paramsSupport.DecodeTDLayer(IN_BOUNDARY_LAYER);
                }
                catch
                { }
                string levelName = null;
                Interop.TerritoryDesign.ITDLayer atdLayer = Common.Utilities.GetTerritoryLayerExtension(boundaryLayer);
                Interop.TerritoryDesign.ITDLevelProperties atdLevelProperties = null;
                int atdLevelsCount = -1;
                if (atdLayer != null)
                {
                    atdLevelProperties = atdLayer.TDLevelProperties;
                    atdLevelsCount = atdLevelProperties.LevelsCount;
                    // Levels are added from index 1 upward, and levelName ends as the last level's
                    // name; with three levels L0, L1 and L2 the choices are L1 and L2, and the
                    // default is L2.
                    for (int  i = 1; i < atdLevelsCount; i++)
                    {
                        levelName = atdLevelProperties[i];
                        territoryLevelDomain.AddStringCode(levelName, levelName);
                    }
                    // The level is reset to the last level when it is empty or the territory layer
                    // has changed, so a level from another layer is not kept.
                    if(m_paramsSupport.UnpackGPValue(TERRITORY_LEVEL).IsEmpty() || m_isChangeTDLayer)
                        m_paramsSupport.SetStringValue(TERRITORY_LEVEL, levelName);
                    // For a territory boundary the area ID comes from the territory level, so the
                    // area ID field parameter is marked good.
                    m_paramsSupport.SetGoodParameter(IN_AREAID_FIELD);
                }
                else
                {
                    // A non-territory boundary clears the level value, leaving an empty domain.
                    m_paramsSupport.SetStringValue(TERRITORY_LEVEL, "");
                }
                m_paramsSupport.SetDomain(TERRITORY_LEVEL, territoryLevelDomain);
                string terLevelName = m_paramsSupport.GetStringValue(TERRITORY_LEVEL);
                // When the territory layer passed its test, the use-selected option is judged from
                // the selection on the chosen level's feature layer rather than on the group
                // layer.
                if (rebuildAll && terLevelName != null)
                {
                    IFeatureLayer flayer = null;
                    // An empty level name is replaced by the last level, whose layer is taken
                    // directly.
                    if (string.Empty == terLevelName)
                    {
                        terLevelName = atdLevelProperties[atdLevelsCount - 1];
                        flayer = atdLevelProperties.get_LevelLayer(atdLevelsCount - 1);
                    }
                    // Looks the level up by name across all indices, including 0; a match
                    // overrides the layer taken above.
                    for (int i = 0; i < atdLevelsCount; i++ )
                    {
                        if(atdLevelProperties[i] == terLevelName)
                        {
                            flayer = atdLevelProperties.get_LevelLayer(i);
                            break;
                        }
                    }
                    // With no feature class behind the level, or bad parameters, use-selected is
                    // forced to false and disabled so a stale true value cannot reach execution.
                    if (flayer.FeatureClass == null || badParameters)
                    {
                        IGPBoolean gpBoolFalse = new GPBooleanClass();
                        gpBoolFalse.Value = false;
                        m_paramsSupport.PackGPValue(gpBoolFalse, IN_USE_SELECTED);
                        m_paramsSupport.EnableParameter(IN_USE_SELECTED, false);
                    }
                    else 
                    {
                        // The option is enabled only when the level layer supports selection and
                        // has at least one selected feature.
                        ESRI.ArcGIS.Carto.IFeatureSelection featureSelection = flayer as ESRI.ArcGIS.Carto.IFeatureSelection;
                        m_paramsSupport.EnableParameter(IN_USE_SELECTED, featureSelection != null && featureSelection.SelectionSet != null && featureSelection.SelectionSet.Count != 0);
                    }
                }
                else
                {
                    // Non-territory boundaries use the standard selection check on the boundary
                    // parameter.
                    m_paramsSupport.TestUseSelectedOnlyParameter(IN_USE_SELECTED, updateValues, ref badParameters);
                }
                #endregion

                #region Check DataLayer
                bool badDataLayer = false;
                IFeatureClass fcDataLayer = null;
                // The subclass check may leave fcDataLayer null; the template step below handles
                // that case.
                badDataLayer = !ValidateDataLayer(updateValues, out fcDataLayer);
                badParameters |= badDataLayer;

                #endregion

                #region  Check report templates                  
                // check selected report templates

                // validate the language and template: populate the templates parameter and check validity of the selected templates
                bool isLanguageTemplateBad = m_ipGPUtilities.IsDerived(m_paramsSupport.Name2Parameter(m_dataLayerParameterName));
                // Templates are repopulated only when updateValues is true and either the list has
                // not been validated yet or the data layer parameter is derived; otherwise the
                // current value is kept unchecked.
                if ((!m_paramsSupport.Name2Parameter(IN_REPORT_TEMPLATES).HasBeenValidated || isLanguageTemplateBad) && updateValues) // otherwise just leave the value as is
                {
                    IGPParameterEdit templatesParameter = (IGPParameterEdit)m_paramsSupport.Name2Parameter(IN_REPORT_TEMPLATES);
                    // Clearing Altered stops the framework from treating the repopulated list as a
                    // user edit.
                    templatesParameter.Altered = false;
                    IGPCodedValueDomain domain = null;
                    // When invoked from the wizard, no domain is built here and the membership
                    // check below is skipped.
                    if (!InvokedFromWizard)
                    {
                        // If the subclass check failed without returning a feature class, the raw
                        // data layer value is decoded here; decode errors leave fcDataLayer null.
                        if (badDataLayer && fcDataLayer == null)
                        {
                            IFeatureClass outClay = null;
                            IQueryFilter outunused = null;
                            IGPValue inValue = m_paramsSupport.Name2Parameter(m_dataLayerParameterName).Value;

                            try
                            {
                                m_ipGPUtilities.DecodeFeatureLayer(inValue, out outClay, out outunused);
                            }
                            catch
                            {
                            }

                            fcDataLayer = outClay;
                        }

                        // A null feature class casts to a null dataset, so GetReportTemplates must
                        // accept null.
                        IDataset inputDataset = (IDataset)fcDataLayer;
                        string[] templates = GetReportTemplates(inputDataset);
                        // Each template name becomes both code and label; an empty or null list
                        // still sets an empty domain, which makes every chosen value fail the
                        // check below.
                        if (templates != null && templates.Length > 0)
                        {
                            domain = new GPCodedValueDomainClass();
                            foreach (string t in templates)
                            {
                                domain.AddStringCode(t, t);
                            }
                            templatesParameter.Domain = domain;
                        }
                        else
                        {
                            domain = new GPCodedValueDomainClass();
                            templatesParameter.Domain = domain;
                        }
                    }

                    // The required test uses its own flag, so only a missing value skips the
                    // per-value checks.
                    bool badRequiredParameter = false;
                    m_paramsSupport.TestRequiredParameter(
                        IN_REPORT_TEMPLATES,
                        ref badRequiredParameter);

                    // With no templates chosen, the list is marked bad and the per-value loop is
                    // skipped.
                    if (badRequiredParameter)
                    {
                        badParameters = true;
                    }
                    else
                    {
                        // Tracks names already seen so a repeated template is reported.
                        ArrayList added = new ArrayList();

                        // Reset before enumerating so iteration starts at the first value.
                        IEnumGPValue values = ((IGPMultiValue)m_paramsSupport.UnpackGPValue(IN_REPORT_TEMPLATES)).Values;
                        values.Reset();

                        for (IGPValue value = values.Next(); value != null; value = values.Next())
                        {
                            // A value is rejected when the domain reports it as not a member or
                            // the domain is empty; the first bad value stops the loop, so only one
                            // error is shown.
                            if (!InvokedFromWizard)
                            {
                                IGPMessage memberOf = ((IGPDomain)domain).MemberOf(value);

                                if (memberOf.Type != esriGPMessageType.esriGPMessageTypeEmpty ||
                                    domain.CodeCount == 0)
                                {
                                    m_paramsSupport.SetBadParameter(
                                        IN_REPORT_TEMPLATES,
                                        80164,
                                        value.GetAsText());
                                    badParameters = true;
                                    break;
                                }
                            }

                            // Duplicates are detected by text; for the list A, B, A the loop stops
                            // at the third value with a duplicate error.
                            string item = value.GetAsText();
                            if (added.Contains(item))
                            {
                                m_paramsSupport.SetBadParameter(
                                    IN_REPORT_TEMPLATES,
                                    80024,
                                    value.GetAsText());
                                badParameters = true;
                                break;
                            }
                            added.Add(item);
                        }

                        added.Clear();
                    }
                }

                // Runs on every pass, even when the templates were not repopulated above.
                ValidateDataLayerForOnlineTemplates(m_dataLayerParameterName, IN_REPORT_TEMPLATES);
                #endregion

                #region Check Output Parameters
                // check output folder
                badParameters |= m_paramsSupport.TestDirectoryParam(
                    OUT_FOLDER,
                    m_defaultDirectoryPath,
                    true);


                // check output report type
                badParameters |= m_paramsSupport.TestStringParam(
                    OUTPUT_REPORT_TYPE,
                    REPORT_PER_BOUNDARY);

                // check Summarization Options
                badParameters |= m_paramsSupport.TestStringParam(
                    SUMMARIZATION_OPTIONS,
                    INDIVIDUAL_FEATURES);
                #endregion
            }
            catch (Exception e)
            {
                // Errors are shown in a dialog instead of propagating, and whatever messages were
                // set so far are still returned.
                dalraRa.Common.MsgUtilities.ShowErrorDlg(e);
            }
            finally
            {
                disposable.Dispose();
            }

            // Returns the message collection, whose per-parameter entries carry the outcome.
            return m_paramsSupport.ParamMessages;
        }

        /// <summary>
        /// Builds m_boundary from the validated parameters after base initialization succeeds;
        /// returns false only when the base fails and throws when a required boundary cannot be
        /// resolved or no boundaries fall in the extent.
        /// </summary>
        protected override bool InitFunction(IGPMessages messages)
        {
            // call base
            if (!base.InitFunction(messages))
                return false;

            // A new boundary object on each run, so nothing carries over from a previous
            // execution.
            m_boundary = new BoundaryInfo();
            m_isTDLayer = false;

            // init additional parameters
            IFeatureLayer boundaryLayer = null;
            IFeatureClass boundaryFC = null;
            // For a territory group layer this yields no feature class, which is what sends the
            // code into the territory branch below.
            m_paramsSupport.DecodeFeatureLayer(IN_BOUNDARY_LAYER, out boundaryLayer, out boundaryFC);
            m_boundary.Layer = boundaryLayer;
            m_boundary.FeatureClass = boundaryFC;

            // Any value other than the two whole-layer choices, including empty, leaves individual
            // features as the summarization.
            string outputType = m_paramsSupport.GetStringValue(SUMMARIZATION_OPTIONS);
            m_summarizationOptions = BAInterfaces.esriBAReportSummarizationOptions.esriBAReportSummarizationOptionsIndividualFeatures;
            if (outputType == WHOLE_LAYER)
                m_summarizationOptions = BAInterfaces.esriBAReportSummarizationOptions.esriBAReportSummarizationOptionsWholeLayer;
            else if (outputType == BOTH_FEATURES_AND_LAYER)
                m_summarizationOptions = BAInterfaces.esriBAReportSummarizationOptions.esriBAReportSummarizationOptionsIndividualFeaturesAndWholeLayer;

            // No feature class means the value is either a territory layer or no boundary at all.
            if (m_boundary.FeatureClass == null)
            {
                m_isTDLayer = true;

                IGroupLayer groupLayer = m_paramsSupport.DecodeTDLayer(IN_BOUNDARY_LAYER);
                if (groupLayer == null)
                {
                    // A missing boundary is an error only when the parameter is required; an
                    // optional one is marked as no boundary.
                    if (m_boundaryLayerParameter.ParameterType == esriGPParameterType.esriGPParameterTypeRequired)
                        throw new BAGPException(80168);
                    // m_isTDLayer stays true in this case, so the field reading below is skipped
                    // as well.
                    m_boundary.NoBoundary = true;
                }
                else
                {
                    // A group layer without the territory extension is rejected with the same
                    // error as a missing required boundary.
                    m_atdLayer = Common.Utilities.GetTerritoryLayerExtension(groupLayer);

                    if (m_atdLayer == null)
                        throw new BAGPException(80168);
                    Interop.TerritoryDesign.ITDLevelProperties atdLevelProperties = m_atdLayer.TDLevelProperties;
                    int atdLevelsCount = atdLevelProperties.LevelsCount;
                    int levelIndex = -1;
                    IFeatureLayer flayer = null;
                    // Same level resolution as in Validate: empty means last level, and a name
                    // match anywhere sets both the index and the layer.
                    m_territoryLavel = m_paramsSupport.GetStringValue(TERRITORY_LEVEL);
                    if (string.Empty == m_territoryLavel)
                    {
                        m_territoryLavel = atdLevelProperties[atdLevelsCount - 1];
                        flayer = atdLevelProperties.get_LevelLayer(atdLevelsCount - 1);
                    }
                    for (int i = 0; i < atdLevelsCount; i++)
                    {
                        if (atdLevelProperties[i] == m_territoryLavel)
                        {
                            levelIndex = i;
                            flayer = atdLevelProperties.get_LevelLayer(i);
                            break;
                        }
                    }
                    // Level fields come from the matched index; the territory ID and name fields
                    // become the boundary's area ID and description.
                    Interop.TerritoryDesign.ITDLevelFields territoryFields = atdLevelProperties.get_LevelFields(levelIndex);
                    m_boundary.AreaIDField = territoryFields.TerritoryIDField;
                    m_boundary.AreaDescField = territoryFields.TerritoryNameField;
                    // The level's feature layer and class replace the group layer, so the extent
                    // check and reports work on that level's features.
                    m_boundary.Layer = flayer;
                    m_boundary.FeatureClass = flayer.FeatureClass;
                }
            }

            // Plain boundary layers take their fields from the field parameters, including the
            // header fields added by AddAdditionalParameters.
            if (!m_isTDLayer)
            {
                m_boundary.StoreIDField = m_paramsSupport.GetField(IN_STOREID_FIELD).Name;
                m_boundary.Header1Field = m_paramsSupport.GetField("Header1Field").Name;
                m_boundary.Header2Field = m_paramsSupport.GetField("Header2Field").Name;
                m_boundary.RingIDField = m_paramsSupport.GetField(IN_RINGID_FIELD).Name;
                m_boundary.AreaIDField = m_paramsSupport.GetField(IN_AREAID_FIELD).Name;

                // An empty store name parameter falls back to the name field recorded in the
                // boundary feature class metadata.
                m_storeNameField = m_paramsSupport.GetField(IN_STORE_NAME_FIELD).Name;
                if (m_storeNameField == string.Empty)
                {
                    MetadataValues metadata = new MetadataValues(m_boundary.FeatureClass);
                    m_boundary.StoreNameField = metadata.NameField;
                }
                else
                {
                    m_boundary.StoreNameField = m_storeNameField;
                }

                // Description field order: the value set through AreaDescField, then an AREA_DESC
                // field if present, then the metadata ring description field, and finally the area
                // ID field.
                if (!string.IsNullOrEmpty(m_AreaDescField))
                {
                    m_boundary.AreaDescField = m_AreaDescField;
                }
                else if (m_boundary.FeatureClass.FindField("AREA_DESC") >= 0) // use standard details for demo boundaries
                {
                    m_boundary.AreaDescField = "AREA_DESC";
                }
                else // look in metadata
                {
                    // Metadata is read again here, independently of the store name fallback above.
                    MetadataValues metadata = new MetadataValues(m_boundary.FeatureClass);
                    if (!string.IsNullOrEmpty(metadata.RingDescField))
                    {
                        m_boundary.AreaDescField = metadata.RingDescField;
                    }
                    else // last attempt: try AreaID field
                    {
                        m_boundary.AreaDescField = m_boundary.AreaIDField;
                    }
                }
            }
            // Copied after both branches so territory and plain boundaries get the same setting.
            m_boundary.SummarizationOptions = m_summarizationOptions;

            // use selected features
            m_boundary.UseSelectedFeatures = m_paramsSupport.GetBoolValue(IN_USE_SELECTED);

            // verify the boundaries are in the analysis extent
            if (m_boundary.NoBoundary == false)
            {
                // The layer is preferred over the feature class so the extent check can honour the
                // layer's selection when use-selected is set.
                IDataset boundaryDataset = m_boundary.Layer != null
                                               ? (IDataset)m_boundary.Layer
                                               : (IDataset)m_boundary.FeatureClass;
                int numBoundaries = -1;
                // Throws a user-facing exception when the check fails; on success numBoundaries
                // holds the count used as the record count.
                if (!ReportFrameworkUtilities.CheckBoundariesInExtent(boundaryDataset, m_boundary.UseSelectedFeatures, m_paramsSupport.EnvManager, m_useAnalysisExtent, out numBoundaries))
                {
                    throw new BAGPUserInfoException(80163);
                }
                m_boundary.NumOfRecords = numBoundaries;
            }
            else
            {
                // With no boundary the whole run is treated as a single record.
                m_boundary.NumOfRecords = 1;
            }

            // Read last, after all checks that can throw have passed.
            m_outputType = m_paramsSupport.GetStringValue(OUTPUT_REPORT_TYPE);
            return true;
        }
        


        /// <summary>
        /// Clears the template metadata cache before base cleanup, so cached templates are not
        /// reused by the next run.
        /// </summary>
        protected override void CompleteExecution()
        {
            reportMetadataCache.Clear();
            base.CompleteExecution();
        }

        /// <summary>
        /// Virtual so a subclass can drop or reorder parameter kinds; OutputFolder must stay before
        /// ReportsListFileName, as noted in ParameterInfo.
        /// </summary>
        protected virtual BAReportsGPParams[] ParamsOrder
        {
            get
            {
                // A new array on each call, so callers cannot change the order seen by later
                // calls.
                return new BAReportsGPParams[]
                           {
                               BAReportsGPParams.esriBARGPPBoundaryLayer,
                               BAReportsGPParams.esriBARGPPAreaIDField,
                               BAReportsGPParams.esriBARGPPStoreIDField,
                               BAReportsGPParams.esriBARGPPRingIDField,
                               BAReportsGPParams.esriBARGPPUseSelectedFeatures,
                               BAReportsGPParams.esriBARGPPDataLayer,
                               BAReportsGPParams.esriBARGPPReportTemplates,
                               BAReportsGPParams.esriBARGPPOutputFolder,
                               BAReportsGPParams.esriBARGPPInsertMap,
                               BAReportsGPParams.esriBARGPPReportType,
                               BAReportsGPParams.esriBARGPPTerritoryLevels,
                               BAReportsGPParams.esriBARGPPSummOptions,
                               BAReportsGPParams.esriBARGPPStoreNameField,
                               BAReportsGPParams.esriBAGPReportsListFileName,
                               BAReportsGPParams.esriBAGPPReportFormats
                           };
            }
        }
        #endregion


        /// <summary>
        /// Reads the chosen template names into m_reportTemplates and deserializes each from the
        /// templates folder, returning metadata in the same order as the names.
        /// </summary>
        protected ReportTemplateMetadata[] ReadReportTemplates()
        {
            // Read once here and applied to every template that has map information.
            bool insertMap = m_paramsSupport.GetBoolValue(IN_INSERT_MAP);

            //
            // report templates
            //
            ArrayList valuesList = m_paramsSupport.GetMultiValuesList(IN_REPORT_TEMPLATES);
            // Copies the multi-value list into an array sized to its count; an empty list gives
            // empty arrays.
            m_reportTemplates = new string[valuesList.Count];
            valuesList.CopyTo(m_reportTemplates);
            valuesList.Clear();

            ReportTemplateMetadata[] templates_meta = new ReportTemplateMetadata[m_reportTemplates.Length];
            // Each template name is combined with this folder to form the path passed to
            // Deserialize.
            string templatesFolder = dalraRa.Common.Utilities.GetReportTemplatesFolderPath();

            for (int i = 0; i < m_reportTemplates.Length; i++)
            {
                templates_meta[i] = ReportTemplateMetadata.Deserialize(Path.Combine(templatesFolder,m_reportTemplates[i]));
                // Templates without map information are left as they are; the Insert flag is only
                // turned off, never on, by this code.
                if (templates_meta[i].MapInfo != null && !insertMap)
                {
                    templates_meta[i].MapInfo.Insert = false;
                }
            }
            return templates_meta;
        }

        /// <summary>
        /// Writes one report per template, records output items and result folders, and optionally
        /// combines them into one report in folderPath; templateMetas and reportMetas are used
        /// index by index.
        /// </summary>
        protected void SaveRPTFiles(bool generateSingle, ReportTemplateMetadata[] templateMetas,
            IReportMetadata[] reportMetas, string folderPath)
        {
            // Starts as true and is cleared only after every step succeeds, so any exception
            // leaves it set for the cleanup in finally.
            bool rhasErrors = true;
            try
            {
                Logger.Trace("[start] Save rpt files", "dalraRa.Reports", TraceLevel.Verbose);
                // Progress is reported only when a cancel tracker is present.
                if (m_trackCancel != null)
                {
                    ProgressorUtilities.SetMessage(m_trackCancel, MSG_WRITE_REPORT_FILE);
                    ProgressorUtilities.DoStep(m_trackCancel);
                }

                // Loops over templateMetas but indexes reportMetas with the same index, so
                // reportMetas needs at least as many entries.
                for (int rptNum = 0; rptNum < templateMetas.Length; rptNum++)
                {
                    List<object> retOut;
                    ReportFrameworkUtilities.CreateReport(reportMetas[rptNum], templateMetas[rptNum], out retOut, null, ReportFormats);
                    m_outputItems.AddRange(retOut);
                }

                // With no report metadata, m_reports keeps its previous value.
                if (reportMetas.Length != 0)
                {

                    // Separate reports yield one folder per report, while a single combined report
                    // yields only folderPath.
                    if (!generateSingle)
                    {
                        m_reports = new string[reportMetas.Length];
                        for (int i = 0; i < reportMetas.Length; i++)
                        {
                            m_reports[i] = reportMetas[i].FolderPath;
                        }
                    }
                    else
                    {
                        m_reports = new string[] { folderPath };
                    }
                }

                // Builds the combined report from all report metadata in folderPath, using the
                // default style and the title text given here.
                if (generateSingle)
                {
                    ReportFrameworkUtilities.GenerateBaseReport(folderPath, reportMetas, null, "Single report",
                        GlobalProperties.DefaultReportStyle);
                }
                // Reached only when no step above has thrown.
                rhasErrors = false;
                Logger.Trace("[finish] Save rpt files", "dalraRa.Reports", TraceLevel.Verbose);
            }
            finally
            {
                // A global property can keep output after a failure; it counts only when it parses
                // as a boolean and is true, so "True" keeps the files and "yes" does not.
                bool dontDeleteOnError = false;
                string propVal = BARegistryUtilities.GetGlobalProperty("DontDeleteOutputIfErrorInQuickReport" ) as string;
                if (propVal != null && propVal != String.Empty)
                {
                    bool tempResult = Boolean.TryParse(propVal, out dontDeleteOnError);
                    dontDeleteOnError &= tempResult;
                }
                // On failure each report is deleted by the file name of its folder; the exception
                // from the try block still propagates after this cleanup.
                if (rhasErrors &&  !dontDeleteOnError)
                {
                    Logger.Trace("[start] Delete all reports because of error", "dalraRa.Reports", TraceLevel.Verbose);
                    for (int i = 0; i < reportMetas.Length; i++)
                    {
                        IReportMetadata r = null;
                        r = reportMetas[i];
                        string fName = "";
                        try
                        {
                            // A path that fails to parse leaves an empty name, and the delete call
                            // is still made with it.
                            fName = Path.GetFileName(r.FolderPath);
                        }
                        catch
                        { }

                        ReportFrameworkUtilities.DeleteReport(fName, Utilities.GetApplicationObject());
                    }
                    Logger.Trace("[finish] Delete all reports because of error", "dalraRa.Reports", TraceLevel.Verbose);
                }
            }
        }

        #region Public
        /// <summary>
        /// Folders written by the last SaveRPTFiles call; null until then.
        /// </summary>
        public string[] ResultReports
        {
            get { return m_reports; }
        }

        /// <summary>
        /// Must be set before InitFunction runs, where it is passed to the extent check.
        /// </summary>
        public bool UseAnalysisExtent
        {
            set { m_useAnalysisExtent = value; }
        }

        /// <summary>
        /// A non-empty value takes priority over every other description field source in
        /// InitFunction.
        /// </summary>
        public string AreaDescField
        {
            set { m_AreaDescField = value; }
        }

        /// <summary>
        /// Only stored here; no code in this class reads it.
        /// </summary>
        public bool AddRptDataToBoundary
        {
            set { m_AddRptDataToBoundary = value; }
        }

        /// <summary>
        /// Only this class and subclasses can set it.
        /// </summary>
        public ReportDataForAppending[] DataForAppending { get; protected set; }

        public IFeatureClass OutDataFeatureClass
        {
            get { return outDataFeatureClass; }
            set { outDataFeatureClass = value; }
        }

        /// <summary>
        /// Reports an error when the parameter holds a layer that lacks the territory extension; an
        /// ignored or empty value, or one that decodes to no layer, adds no message.
        /// </summary>
        public void TestTDLayer(string paramName, ref bool badParameters)
        {
            bool ignore;
            // The ignore flag comes from the support object and skips validation for values it
            // marks to ignore.
            IGPValue gpValue = m_paramsSupport.UnpackGPValue(paramName, out ignore);
            // nothing to validate for an ignored or empty value
            if (ignore || gpValue.IsEmpty())
            {
                return;
            }
            ILayer flayer = m_ipGPUtilities.DecodeLayer(gpValue);
            Interop.TerritoryDesign.ITDLayer atdLayer = Common.Utilities.GetTerritoryLayerExtension(flayer);
            // Only a decoded layer without the extension is an error; a territory layer passes
            // silently.
            if (flayer != null && atdLayer == null)
            {
                int messageIndex;
                // If the flag was already set, the alternate message code is used and the flag is
                // left alone; otherwise the flag is set and the primary code is used.
                if (badParameters)
                {
                    //Sometimes in the previous calls paramvalues are being changed.
                    messageIndex = 80016;
                }
                else
                {
                    badParameters = true;
                    messageIndex = 80015;
                }
                // The message is written only when a message collection exists, but badParameters
                // is changed either way.
                if( m_paramsSupport.ParamMessages != null )
                    MessageManager.SetMessage(
                        esriGPMessageType.esriGPMessageTypeError,
                        messageIndex,
                        m_paramsSupport.Name2Index(paramName),
                        m_paramsSupport.ParamMessages);
            }
        }

        /// <summary>
        /// Adds the report style choice and the two header field parameters; InitFunction reads the
        /// header fields by the same names, so subclasses that call InitFunction are expected to
        /// add them.
        /// </summary>
        protected void AddAdditionalParameters()
        {
            IGPCodedValueDomain styles = new GPCodedValueDomainClass();
            // Style choices come from local view styles when the dataset is available and
            // otherwise from the online report builder.
            if (DatasetUtilities.IsDatasetAvailable)
            {
                foreach (string style in dalraRa.ReportingCoreBase.ReportStyles.GlobalStyles.ViewStyles)
                {
                    styles.AddStringCode(style, style);
                }
            }
            else
            {
                foreach (OnlineReportStyleInfo style in OnlineReportsBuilder.GetSupportedStyles())
                {
                    styles.AddStringCode(style.Name, style.Name);
                }
            }
            // Optional style with an empty default, so leaving it blank is allowed.
            IGPParameterEdit styleslp = m_paramsSupport.CreateInputStringParam("ReportStyle", RMW.GetStr("IDS_REPORT_STYLE", this), styles, string.Empty);
            styleslp.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
            m_paramsSupport.AddParameter(styleslp);

            // Header fields are tied to the boundary layer like the other field parameters and are
            // optional.
            IGPParameterEdit header1 = m_paramsSupport.CreateInputFieldParamWithoutOID(
                    "Header1Field", res.localization.IDS_HEADER1_FIELD, IN_BOUNDARY_LAYER, null);
            header1.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
            m_paramsSupport.AddParameter(header1);


            // Second header field, set up the same way as the first.
            IGPParameterEdit header2 = m_paramsSupport.CreateInputFieldParamWithoutOID(
                "Header2Field", res.localization.IDS_HEADER2_FIELD, IN_BOUNDARY_LAYER, null);
            header2.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
            m_paramsSupport.AddParameter(header2);
        }
        #endregion
    }
}
