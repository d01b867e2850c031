// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	/// <summary>The locator analysis: for each store, the points nearest to it and their distances.</summary>
	public class LocatorAnalysisClass : IBABusinessObject, IOutputParameters, IBASelectionParameters, ILocatorAnalysisParameters2
	{
		public IFeatureLayer StoreLayer { get; set; }
		public string StoreIDField { get; set; }
		public string StoreNameField { get; set; }
		public string[] AdditionalStoreFields { get; set; }
		public string SingleStoreID { get; set; }
		public bool UseSelectedFeaturesOnly { get; set; }
		public IFeatureLayer Businesses { get; set; }
		public esriLimitBusinessesMethod BusinessesLimitMethod { get; set; }
		public double NearestDistance { get; set; }
		public int NearestDistanceUnits { get; set; }
		public int ClosestBusinessesCount { get; set; }
		public string WhereClause { get; set; }
		public IFeatureClass AreaFilter { get; set; }
		public string UnionByFieldName { get; set; }
		/// <summary>How distances are measured (the values of the distance calculation types).</summary>
		public int CalculationMethod { get; set; }
		public IFields TableFields { get; set; }
		public int DistanceUnit { get; set; }
		public bool AddDistanceBack { get; set; }
		public IWorkspace AnalysisWS { get; set; }
		public string AnalysisFCName { get; set; }
		public IFeatureLayer AnalysisFL { get; private set; }
		public IGeometry AnalysisExtent { get; set; }

		public void Start(ITrackCancel trackCancel)
		{
			throw new NotImplementedException("The locator analysis comes with the report calculators.");
		}

		public void GetFieldsNamesMap(out string[] outputNames, out string[] sourceNames, esriBALocatorAnalysisIndexes index)
		{
			throw new NotImplementedException("The locator analysis comes with the report calculators.");
		}
	}
}
