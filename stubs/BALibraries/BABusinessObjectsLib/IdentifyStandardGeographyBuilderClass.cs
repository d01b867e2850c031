// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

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
			throw new NotImplementedException("The standard-geography analysis comes with the report calculators.");
		}
	}
}
