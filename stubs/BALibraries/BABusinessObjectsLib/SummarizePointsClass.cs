// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	/// <summary>The summarize-points analysis: the points inside each boundary, counted and summed.</summary>
	public class SummarizePointsClass : IBABusinessObject, IOutputParameters, IBASelectionParameters, ISummarizePointsParameters2
	{
		public IFeatureLayer BoundaryLayer { get; set; }
		public bool UseSelectedBoundaries { get; set; }
		public IFeatureLayer PointLayer { get; set; }
		public bool UseSelectedPoints { get; set; }
		public string IDFieldName { get; set; }
		public string NameFieldName { get; set; }
		public IFields ReportFields { get; set; }
		public string GroupFieldName { get; set; }
		public string WhereClause { get; set; }
		public string FieldToUnionBy { get; set; }
		public IWorkspace AnalysisWS { get; set; }
		public string AnalysisFCName { get; set; }
		public IFeatureLayer AnalysisFL { get; private set; }
		public IGeometry AnalysisExtent { get; set; }

		public void Start(ITrackCancel trackCancel)
		{
			throw new NotImplementedException("The summarize-points analysis comes with the report calculators.");
		}

		public void GetFieldsNamesMap(out string[] outputNames, out string[] sourceNames, esriBASummarizePointsAnalysisIndexes index)
		{
			throw new NotImplementedException("The summarize-points analysis comes with the report calculators.");
		}
	}
}
