/*
 * Fills a FusionReportMeta from legacy boundary settings. SetParameters writes the boundary layer,
 * the field for each role, the selection flag and the data feature class into the meta's named
 * parameters. It then pushes the boundary's summarization options into whichever of the
 * demographics, headers and images calculators are present, and sets the subtitle.
 * LoadDemographicMapSeries reads a template's map info and adds an images MapSeriesMeta whose
 * boundaries, selection flag and, for STORE_ID, frame source refer to those same named parameters.
 * So an images calculator added before SetParameters runs also receives the boundary summarization
 * options.
 */
using System.Drawing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using System.IO;
using dalraRa.Common;
using BDSLib;
using BABusinessObjectsLib;
using ESRI.ArcGIS.Geoprocessing;
using System.Text.RegularExpressions;
using dalraRa.ReportTemplates;
using Geometry = ESRI.ArcGIS.Geometry;
using dalraRa.Shared;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// This class provides legacy compatibility support for report-related code.
    /// </summary>
    public class Compatibility100 : Compatibility100Common
    {
         public static void SetParameters(FusionReportMeta meta, BoundaryInfo boundaryInfo, IFeatureClass dataFeatureClass)
        {
            var parameters = meta.Parameters;
            var boundaryLayer = new LayerReference();
            // When the boundary is a feature layer it is referenced as a layer; otherwise only the
            // boundary's feature class is set on the reference.
            if (boundaryInfo.Layer is IFeatureLayer)
            {
                boundaryLayer.FeatureLayer = (IFeatureLayer)boundaryInfo.Layer;
            }
            else
            {
                boundaryLayer.FeatureClass = boundaryInfo.FeatureClass;
            }
            parameters["BOUNDARIES"].Value = boundaryLayer;
            // Each field role is passed as a one-element field array, even when the name is null.
            parameters["AREA_ID_FIELD"].Value = GetFieldsParameterValue(boundaryInfo.AreaIDField);
            parameters["AREA_DESC_FIELD"].Value = GetFieldsParameterValue(boundaryInfo.AreaDescField);
            parameters["STORE_ID_FIELD"].Value = GetFieldsParameterValue(boundaryInfo.StoreIDField);
            parameters["RING_ID_FIELD"].Value = GetFieldsParameterValue(boundaryInfo.RingIDField);
            parameters["STORE_NAME_FIELD"].Value = GetFieldsParameterValue(boundaryInfo.StoreNameField);
            parameters["HEADER1_FIELD"].Value = GetFieldsParameterValue(boundaryInfo.Header1Field);
            parameters["HEADER2_FIELD"].Value = GetFieldsParameterValue(boundaryInfo.Header2Field);
            parameters["USE_SELECTED_FEATURES"].Value = boundaryInfo.UseSelectedFeatures;
            parameters["DATA"].Value = new DesktopBdsReference { FeatureClass = dataFeatureClass };

            var calculators = meta.Calculators;
            CalculatorMeta calc;
            // Each calculator is optional, but when present the cast requires it to have the
            // matching meta type, otherwise an InvalidCastException is thrown.
            if (calculators.TryGetValue("demographics", out calc))
            {
                ((DemographicMeta)calc).SummarizationOptions = (SummarizationOptions)boundaryInfo.SummarizationOptions;
            }
            if (calculators.TryGetValue("headers", out calc))
            {
                ((SpecialTradeAreaFieldsMeta)calc).SummarizationOptions = (SummarizationOptions)boundaryInfo.SummarizationOptions;
            }
            if (calculators.TryGetValue("images", out calc))
            {
                ((MapSeriesMeta)calc).SummarizationOptions = (SummarizationOptions)boundaryInfo.SummarizationOptions;
            }
            meta.Subtitle = boundaryInfo.GetName();
        }

        /// <summary>
        /// Wraps one field name in a one-element array; a null name still yields one element whose
        /// Name is null.
        /// </summary>
        private static FieldParameterValue[] GetFieldsParameterValue(string name)
        {
            return new[] { new FieldParameterValue { Name = name } };
        }

        /// <summary>
        /// Personal geodatabase paths are checked first, then file geodatabase paths; any other
        /// path is treated as SDE.
        /// </summary>
        private static WorkspaceType GetWorkspaceType(string fileName)
        {
            if (ReportFrameworkUtilities.IsMDBPath(fileName))
            {
                return WorkspaceType.Personal;
            }
            if (ReportFrameworkUtilities.IsFGDBPath(fileName))
            {
                return WorkspaceType.File;
            }
            return WorkspaceType.SDE;
        }

        internal static void LoadDemographicMapSeries(FusionReportMeta fusionMeta, ReportTemplateMetadata templateMeta)
        {
            var mapInfo = templateMeta.MapInfo;
            // Nothing is added when the template does not ask for a map.
            if (mapInfo.Insert)
            {
                var parameters = fusionMeta.Parameters;
                var mapSeriesMeta = new MapSeriesMeta { Name = "images" };
                fusionMeta.Calculators.Add(mapSeriesMeta);
                // The map series refers to the shared parameters rather than copying their values,
                // so whatever SetParameters writes there reaches it.
                mapSeriesMeta.SetParameterReference(MapSeriesMeta.BoundariesProperty, parameters["BOUNDARIES"]);
                mapSeriesMeta.SetParameterReference(MapSeriesMeta.UseSelectedBoundariesProperty, parameters["USE_SELECTED_FEATURES"]);
                mapSeriesMeta.Fields.Add(new FieldMeta { Name = "ImageData" });

                // AREA_ID grouping sets Multiple frame mode, STORE_ID sets ByValue with frames
                // taken from the store ID field, and any other field keeps the map series' default
                // frame mode.
                switch (mapInfo.Group.FieldName)
                {
                    case "AREA_ID":
                        mapSeriesMeta.FrameMode = FrameMode.Multiple;
                        break;
                    case "STORE_ID":
                        mapSeriesMeta.FrameMode = FrameMode.ByValue;
                        // HACK for store_id mapping: effectively have to look for STORE_ID_FIELD, since it will be evaluated before STORE_ID
                        mapSeriesMeta.SetParameterReference(MapSeriesMeta.FrameByProperty, new ParameterReference(parameters["STORE_ID_FIELD"], new ParameterPathElement[]
                        {
                            new IndexPathElement(0, typeof(FieldMeta)),
                            new SubpropertyPathElement(MetaElement.NameProperty)
                        }));
                        break;
                    default:
                        // use default value
                        break;
                }
                // The image size comes straight from the template's width and height.
                mapSeriesMeta.Size = new Size(mapInfo.Width, mapInfo.Height);
            }
        }
    }
}
