/*
 * Builds a spatial filter that selects the features of a polygon layer lying over the extent of a
 * point layer's feature class. The point extent is turned into a densified rectangle, clipped to
 * the analysis extent when the extension reports one, and projected into the polygon layer's
 * spatial reference. It is then wrapped in an intersects filter on the polygon class's shape
 * field, returning only the requested subfields.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using Shared = dalraRa.Shared;
using Common = dalraRa.Common;
using ReportingCoreBase = dalraRa.ReportingCoreBase;
using ReportingCore = dalraRa.ReportingCore;
using ReportTemplates = dalraRa.ReportTemplates;
using BAInterfaces;

namespace dalraRa.ReportingRuntime
{
    public abstract class IntersectUtility
    {
        public static ISpatialFilter CreateSpatialFilter(IFeatureLayer polygonal, IFeatureLayer point, string subFields)
        {
            IPolygon polygon = null;

            // Calculate the extent of the source point layer
            IEnvelope polygonalEnv = ((IGeoDataset)point.FeatureClass).Extent;

            //  check for the degenerate extent in any of its dimensions
            if (polygonalEnv.Height * polygonalEnv.Width == 0)
            {
                // A zero width or height (for example a single point) would give a rectangle with
                // no area. For one point at (500, 200), width and height are 0, so expandBy =
                // max(0, 0, 500, 200) / 100 = 5 map units.
                double expandBy = Math.Max(Math.Max(polygonalEnv.Width, polygonalEnv.Height), Math.Max(Math.Abs(polygonalEnv.XMin), Math.Abs(polygonalEnv.YMin))) / 100;
                if (expandBy == 0)
                {
                    // A lone point at the origin still yields 0, so a fixed expansion of 1 is used
                    // to give the extent some area.
                    expandBy = 1;
                }
                polygonalEnv.Expand(expandBy, expandBy, false);
            }

            // Expand the extent to form polygon geometry to be used in the spatial filter
            polygon = new PolygonClass();
            polygon.SpatialReference = polygonalEnv.SpatialReference;
            ((ISegmentCollection)polygon).SetRectangle(polygonalEnv);
            // Adds vertices every hundredth of the height so the straight edges keep their shape
            // when the rectangle is projected later.
            polygon.Densify(polygon.Envelope.Height / 100, 0);

            // Intersect current aalysis extend with the filter polygon
            IGeometry filterPolygon = null;
            IBAExtension baExtension = (IBAExtension)Common.Utilities.GetBAExtension();
            if ((baExtension != null) && (baExtension.AnalysisExtent != null))
            {
                IGeometry analysisExtent = baExtension.AnalysisExtent;
                // The rectangle is projected first because both operands of Intersect must share a
                // spatial reference.
                polygon.Project(analysisExtent.SpatialReference);
                filterPolygon = ((ITopologicalOperator)polygon).Intersect(analysisExtent, esriGeometryDimension.esriGeometry2Dimension);
            }
            else
            {
                filterPolygon = polygon;
            }

            // Project filter polygon to a polygonal spatial reference
            ISpatialReference polygonalSR = (polygonal.FeatureClass as IGeoDataset).SpatialReference;
            // The filter geometry must be in the spatial reference of the shape field it is tested
            // against.
            filterPolygon.Project(polygonalSR);

            // Create spatial filter
            IFeatureClass polygonalFC = polygonal.FeatureClass;
            SpatialFilterClass filter = new SpatialFilterClass();
            filter.GeometryField = polygonalFC.ShapeFieldName;
            filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            filter.Geometry = filterPolygon;
            filter.SubFields = subFields;

            return filter;
        }

    }
}
