using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BABusinessObjectsLib;
using BAInterfaces;
using BDSLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.BACommon;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// The summary-reports tool: the demographic reports of the chosen templates for the boundaries
    /// of a polygon layer, with the values of the BDS data layer summed inside each boundary (and
    /// over the whole layer, as the summarization option says).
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

        protected override string[] GetReportTemplates(IDataset dataLayer)
        {
            return ReportFrameworkUtilities.GetReportTemplates(dataLayer, reportMetadataCache);
        }

        /// <summary>The data layer must be a polygon layer of BDS data.</summary>
        protected override bool ValidateDataLayer(bool updateValues, out IFeatureClass dataFC)
        {
            bool bad = false;
            dataFC = null;
            m_paramsSupport.TestGeometryType(IN_DATA_LAYER, new[] { esriGeometryType.esriGeometryPolygon }, ref bad);
            if (!bad)
            {
                IFeatureLayer layer;
                m_paramsSupport.DecodeFeatureLayer(IN_DATA_LAYER, out layer, out dataFC);
                if (!Utilities.IsFeatureClassBDS(dataFC))
                {
                    m_paramsSupport.SetBadParameter(IN_DATA_LAYER, esriBACommonExceptions.IDS_EXCEPTION_INVALID_DATA_SOURCE, null);
                    bad = true;
                }
            }
            isLastDataLayerValidationError = bad;
            return !bad;
        }

        /// <summary>
        /// One report folder per template, all with the values of the same boundaries, saved as the
        /// output report type says: each in the output folder, or stitched into one report in a new
        /// folder there. The created files are listed in the reports-list file when one is given.
        /// </summary>
        protected override void ExecuteFunction(IGPMessages messages)
        {
            ReportTemplateMetadata[] templateMetas = ReadReportTemplates();
            ProgressorUtilities.SetMessage(m_trackCancel, MSG_CREATE_FIELD_COLL);
            ArrayList fields, calcSumms;
            List<string> storeTotalFields, reportTotalFields;
            ReportFrameworkUtilities.CreateReportFieldsCollection(templateMetas, out fields, out calcSumms, out storeTotalFields, out reportTotalFields);
            var allMapToFields = new ArrayList(fields);
            foreach (IBDSSummarization summ in calcSumms)
                allMapToFields.Add(summ.Name);

            ProgressorUtilities.SetMessage(m_trackCancel, MSG_CALC_DEMO_VALUES);
            IFeatureLayer dataLayer;
            IFeatureClass dataFC;
            m_paramsSupport.DecodeFeatureLayer(IN_DATA_LAYER, out dataLayer, out dataFC);
            BoundaryData data = CalculateBoundaryData(dataFC, fields, calcSumms, allMapToFields);

            ProgressorUtilities.SetMessage(m_trackCancel, MSG_CREATE_REPORT_TABLES);
            string boundaryName = m_boundary.Layer != null ? m_boundary.Layer.Name : ((IDataset)m_boundary.FeatureClass).Name;
            bool generateSingle = m_outputType == SINGLE_REPORT;
            string folder = m_paramsSupport.GetGPValueAsText(OUT_FOLDER);
            if (generateSingle)
                folder = IOUtilities.GetFreeFilename(folder, boundaryName);
            var reportMetas = new IReportMetadata[templateMetas.Length];
            for (int i = 0; i < templateMetas.Length; i++)
            {
                reportMetas[i] = ReportFrameworkUtilities.CreateReportFolder(templateMetas[i], data, allMapToFields, folder, boundaryName, i, m_AddRptDataToBoundary);
                // The map pictures come from the host's map; none is open outside the desktop application.
                ProgressorUtilities.SetMessage(m_trackCancel, MSG_CREATE_REPORT_IMAGES);
                ReportFrameworkUtilities.CreateReportImages(null, Utilities.GetDocumentFocusMap(), m_boundary, reportMetas[i], templateMetas[i], data, null, m_boundary.Layer);
            }
            SaveRPTFiles(generateSingle, templateMetas, reportMetas, folder);

            string listFile = m_paramsSupport.GetGPValueAsText(OUT_REPORTS_LIST);
            if (listFile != "")
                File.WriteAllLines(listFile, m_outputItems.Select(item => item.ToString()).ToArray());
        }

        /// <summary>
        /// The values of allMapToFields for each boundary (unless only the whole layer is wanted)
        /// and for the union of the boundaries (unless only individual features are wanted), with
        /// the area information of each.
        /// </summary>
        private BoundaryData CalculateBoundaryData(IFeatureClass dataFC, ArrayList fields, ArrayList calcSumms, ArrayList allMapToFields)
        {
            IBADemoCalcDataSource dataSource = new BADemoCalcDataSourceClass();
            dataSource.Init(DatasetUtilities.CurrentDataset, DatasetUtilities.GetBADataQuery(), ReportFrameworkUtilities.FieldNames2Fields(fields), dataFC);
            IBADemoCalcMethodSelector methodSelector = new BADemoCalcMethodSelectorClass();
            methodSelector.Init((BADemoCalcDataSource)dataSource, m_trackCancel);
            IPropertySet demoCalcProps = new DemoCalcSettings().GetPropertySet(((IBDSReader2)dataFC.GetBDSReader()).Hierarchy);

            System.Func<IGeometry, object[]> calculate = geometry =>
            {
                var summary = (IBADemoCalcSummary3)methodSelector.FindBestMethod(geometry, demoCalcProps).CalculateGeom(geometry, true);
                foreach (BDSSummarization summ in calcSumms)
                    summary.AddValue(summ, 0.0, 1.0);
                return allMapToFields.Cast<string>().Select(name => ReportFrameworkUtilities.GetSummaryValue(summary, name)).ToArray();
            };

            var data = new BoundaryData { layerData = new ArrayList(), LayerInfo = new List<BoundaryInfoData>() };
            bool eachFeature = m_summarizationOptions != esriBAReportSummarizationOptions.esriBAReportSummarizationOptionsWholeLayer;
            bool wholeLayer = m_summarizationOptions != esriBAReportSummarizationOptions.esriBAReportSummarizationOptionsIndividualFeatures;
            BoundaryInfoIndexes indexes = m_boundary.GetFieldIndexes(false);
            var shapes = new GeometryBagClass();
            // The boundaries that InitFunction counted: those in the analysis extent when it is used.
            IQueryFilter filter = new QueryFilterClass();
            IEnvelope extent = m_paramsSupport.EnvManager == null ? null : m_paramsSupport.EnvManager.Extent;
            if (m_useAnalysisExtent && extent != null)
                filter = new SpatialFilterClass { Geometry = extent, GeometryField = m_boundary.FeatureClass.ShapeFieldName, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects };
            IFeatureCursor cursor = Utilities.GetFeatureCursor(m_boundary.Layer != null ? (IDataset)m_boundary.Layer : (IDataset)m_boundary.FeatureClass,
                m_boundary.UseSelectedFeatures, filter);
            IFeature feature;
            for (int demogIdx = 0; (feature = cursor.NextFeature()) != null; demogIdx++)
            {
                if (eachFeature)
                {
                    data.layerData.Add(calculate(feature.ShapeCopy));
                    data.LayerInfo.Add(ReportFrameworkUtilities.CreateAreaInfo(feature, demogIdx, indexes, "", null, null));
                }
                if (wholeLayer)
                    shapes.AddGeometry(feature.ShapeCopy);
                ProgressorUtilities.DoStepWithCheckCancel(m_trackCancel);
            }
            if (wholeLayer)
            {
                var union = new PolygonClass();
                union.ConstructUnion(shapes);
                data.layerData.Add(calculate(union));
                string description = string.Format("Whole Layer ({0})", m_boundary.Layer != null ? m_boundary.Layer.Name : m_boundary.FeatureClass.AliasName);
                data.LayerInfo.Add(new BoundaryInfoData
                {
                    AreaId = "Whole Layer", DemogId = "-1", StoreId = "Whole Layer", RingId = "1", AreaDescription = description,
                    AreaDescription2 = description, StoreName = "", StoreAddress = "", StoreLatitude = "", StoreLongitude = "", SiteName = ""
                });
            }
            return data;
        }
    }
}
