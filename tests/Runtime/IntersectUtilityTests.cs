/*
 * Checks that IntersectUtility.CreateSpatialFilter builds an intersects filter over the extent of
 * the points layer, and that it narrows the filter when the global AnalysisExtent property is set.
 */
using System.Globalization;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(RuntimeFolder.Collection)]
	public class IntersectUtilityTests
	{
		/// <summary>
		/// The filter keeps the polygons that meet the extent of the points, cut to the analysis
		/// extent of the product when one is set.
		/// </summary>
		[Fact]
		public void FilterIsTheExtentOfThePointsWithinTheAnalysisExtent()
		{
			using (new RuntimeFolder())
			{
				var areas = new FeatureLayerClass { FeatureClass = RuntimeFolder.OpenSample("tradeareas") };
				var stores = new FeatureLayerClass { FeatureClass = RuntimeFolder.OpenSample("stores") };
				IEnvelope storesExtent = ((IGeoDataset)stores.FeatureClass).Extent;

				ISpatialFilter filter = IntersectUtility.CreateSpatialFilter(areas, stores, "AREA_ID");

				Assert.Equal(esriSpatialRelEnum.esriSpatialRelIntersects, filter.SpatialRel);
				Assert.Equal("AREA_ID", filter.SubFields);
				IEnvelope whole = filter.Geometry.Envelope;
				Assert.Equal(storesExtent.XMin, whole.XMin, 6);
				Assert.Equal(storesExtent.YMax, whole.YMax, 6);

				double middle = (storesExtent.XMin + storesExtent.XMax) / 2;
				// The extent string reads "xmin ymin xmax ymax" in invariant culture; its left
				// edge is the stores' horizontal middle and its other edges lie one unit outside
				// the stores, so only the left side can be cut.
				GlobalProperties.Set("AnalysisExtent", string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", middle, storesExtent.YMin - 1, storesExtent.XMax + 1, storesExtent.YMax + 1));
				IEnvelope cut = IntersectUtility.CreateSpatialFilter(areas, stores, "AREA_ID").Geometry.Envelope;

				// The cut envelope starts at the middle but still ends at the stores' XMax, so the
				// filter is the overlap of the two extents, not the analysis extent itself.
				Assert.Equal(middle, cut.XMin, 6);
				Assert.Equal(storesExtent.XMax, cut.XMax, 6);
			}
		}
	}
}
