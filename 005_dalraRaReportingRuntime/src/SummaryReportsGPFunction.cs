using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// The summary-reports tool: the reports of the chosen business templates for the boundaries
    /// of a polygon layer, each listing the businesses of a point layer inside the boundary (and
    /// inside the whole layer, as the summarization option says). The data of the report folders
    /// comes as BoundaryData, which the data.xml writer takes from business templates only.
    /// </summary>
    [ComVisible(false)]
    public class SummaryReportsGPFunction : BaseSummReportsGPFunction
    {
        public const string IN_DATA_LAYER = "DataLayer";

        public override string DisplayName
        {
            get { return RMW.GetStr("IDS_BATCH", this); }
        }

        public override IArray ParameterInfo
        {
            get
            {
                IArray parameters = base.ParameterInfo;
                // InitFunction reads the header fields, so the tool has them.
                AddAdditionalParameters();
                m_paramsSupport.RearrangeParameters();
                return parameters;
            }
        }

        protected override IGPParameter BoundaryLayerParameter
        {
            get { return m_paramsSupport.CreateInputParam(IN_BOUNDARY_LAYER, RMW.GetStr("IDS_BOUNDARY_LAYER", this), new GPFeatureLayerTypeClass(), null); }
        }

        protected override IGPParameter DataLayerParameter
        {
            get { return m_paramsSupport.CreateInputParam(IN_DATA_LAYER, RMW.GetStr("IDS_DATA_LAYER", this), new GPFeatureLayerTypeClass(), null); }
        }

        /// <summary>The business templates whose fields the point layer has.</summary>
        protected override string[] GetReportTemplates(IDataset dataLayer)
        {
            return ReportFrameworkUtilities.GetBusinessReportTemplates(dataLayer, reportMetadataCache);
        }

        /// <summary>The data layer must be a point layer.</summary>
        protected override bool ValidateDataLayer(bool updateValues, out IFeatureClass dataFC)
        {
            bool bad = false;
            m_paramsSupport.TestGeometryType(IN_DATA_LAYER, new[] { esriGeometryType.esriGeometryPoint }, ref bad);
            IFeatureLayer layer;
            m_paramsSupport.DecodeFeatureLayer(IN_DATA_LAYER, out layer, out dataFC);
            isLastDataLayerValidationError = bad;
            return !bad;
        }

        /// <summary>
        /// One report folder per template, all with the businesses of the same boundaries, saved as
        /// the output report type says: each in the output folder, or stitched into one report in a
        /// new folder there. The created files are listed in the reports-list file when one is given.
        /// </summary>
        protected override void ExecuteFunction(IGPMessages messages)
        {
            ReportTemplateMetadata[] templateMetas = ReadReportTemplates();
            ProgressorUtilities.SetMessage(m_trackCancel, MSG_CREATE_FIELD_COLL);
            ArrayList fields, calcSumms;
            List<string> storeTotalFields, reportTotalFields;
            ReportFrameworkUtilities.CreateReportFieldsCollection(templateMetas, out fields, out calcSumms, out storeTotalFields, out reportTotalFields);

            IFeatureLayer dataLayer;
            IFeatureClass dataFC;
            m_paramsSupport.DecodeFeatureLayer(IN_DATA_LAYER, out dataLayer, out dataFC);
            BoundaryData data = ReportFrameworkUtilities.CalculateBusinessReportValues(m_boundary, ref fields, "",
                m_paramsSupport.EnvManager, m_useAnalysisExtent, m_trackCancel, dataLayer);

            ProgressorUtilities.SetMessage(m_trackCancel, MSG_CREATE_REPORT_TABLES);
            string boundaryName = m_boundary.Layer.Name;
            bool generateSingle = m_outputType == SINGLE_REPORT;
            string folder = m_paramsSupport.GetGPValueAsText(OUT_FOLDER);
            if (generateSingle)
                folder = IOUtilities.GetFreeFilename(folder, boundaryName);
            var reportMetas = new IReportMetadata[templateMetas.Length];
            for (int i = 0; i < templateMetas.Length; i++)
            {
                reportMetas[i] = ReportFrameworkUtilities.CreateReportFolder(templateMetas[i], data, fields, folder, boundaryName, i, m_AddRptDataToBoundary);
                // The map pictures come from the host's map; none is open outside the desktop application.
                ProgressorUtilities.SetMessage(m_trackCancel, MSG_CREATE_REPORT_IMAGES);
                ReportFrameworkUtilities.CreateReportImages(null, Utilities.GetDocumentFocusMap(), m_boundary, reportMetas[i], templateMetas[i], data, null, m_boundary.Layer);
            }
            SaveRPTFiles(generateSingle, templateMetas, reportMetas, folder);

            string listFile = m_paramsSupport.GetGPValueAsText(OUT_REPORTS_LIST);
            if (listFile != "")
                File.WriteAllLines(listFile, m_outputItems.Select(item => item.ToString()).ToArray());
        }
    }
}
