// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): the
// analysis that lists the standard-geography areas that each boundary covers: an area (a feature
// of InputBDS) counts when its centroid lies inside the boundary. Each output feature is the
// area's shape with the boundary's TAAttributes and the area's BDSAttributes, under valid, distinct
// names (NewTradeAreaNames, NewBDSNames, in the order given); it is written into AnalysisWS as
// AnalysisFCName. The store inputs are not used here.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BACommonInterfacesLib;

namespace BABusinessObjectsLib
{
	/// <summary>The analysis that lists the standard-geography areas that each boundary covers.</summary>
	public class IdentifyStandardGeographyBuilderClass : IBABusinessObject, IOutputParameters, IBASelectionParameters, INewNames
	{
		public IFeatureLayer InputTradeArea { get; set; }
		public string[] TAAttributes { get; set; }
		public bool UseSelectedFeaturesOnly { get; set; }
		public IFeatureClass InputBDS { get; set; }
		public string[] BDSAttributes { get; set; }
		public IFeatureClass InputStores { get; set; }
		public string StoreIDFieldInStoresLayer { get; set; }
		public string StoreIDFieldInBoundariesLayer { get; set; }
		public IWorkspace AnalysisWS { get; set; }
		public string AnalysisFCName { get; set; }
		public IFeatureLayer AnalysisFL { get; private set; }
		public IGeometry AnalysisExtent { get; set; }
		public string[] NewTradeAreaNames { get; private set; }
		public string[] NewBDSNames { get; private set; }

		public void Start(ITrackCancel trackCancel)
		{
			IFeatureClass boundaries = InputTradeArea.FeatureClass;
			string[] taNames = TAAttributes ?? new string[0], bdsNames = BDSAttributes ?? new string[0];
			var all = new FieldsClass();
			foreach (IField field in taNames.Select(n => boundaries.Fields.get_Field(AnalysisOutput.Index(boundaries, n)))
				.Concat(bdsNames.Select(n => InputBDS.Fields.get_Field(AnalysisOutput.Index(InputBDS, n)))))
				all.AddField(field);
			IField[] renamed = AnalysisOutput.Validate(all, AnalysisWS);
			NewTradeAreaNames = renamed.Take(taNames.Length).Select(f => f.Name).ToArray();
			NewBDSNames = renamed.Skip(taNames.Length).Select(f => f.Name).ToArray();
			IFeatureClass output = AnalysisOutput.Create(AnalysisWS, AnalysisFCName, esriGeometryType.esriGeometryPolygon, ((IGeoDataset)InputBDS).SpatialReference, renamed);

			IFeatureCursor insert = output.Insert(true);
			foreach (IFeature boundary in AnalysisOutput.Features(InputTradeArea, UseSelectedFeaturesOnly, AnalysisExtent, null))
			{
				var filter = new SpatialFilterClass { Geometry = boundary.Shape, GeometryField = InputBDS.ShapeFieldName, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects };
				IFeatureCursor areas = InputBDS.Search(filter, false);
				for (IFeature area = areas.NextFeature(); area != null; area = areas.NextFeature())
				{
					if (!AnalysisOutput.Contains(boundary.Shape, ((IArea)area.Shape).Centroid))
						continue;
					var values = taNames.Select((n, i) => new KeyValuePair<string, object>(NewTradeAreaNames[i], boundary.get_Value(AnalysisOutput.Index(boundaries, n))))
						.Concat(bdsNames.Select((n, i) => new KeyValuePair<string, object>(NewBDSNames[i], area.get_Value(AnalysisOutput.Index(InputBDS, n)))));
					AnalysisOutput.Insert(output, insert, area.ShapeCopy, values);
				}
			}
			insert.Flush();
			AnalysisFL = AnalysisOutput.Layer(output);
		}
	}
}
