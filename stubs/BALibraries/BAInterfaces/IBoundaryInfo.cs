// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace BAInterfaces
{
	/// <summary>The boundaries that reports are made for, and the roles of their fields.</summary>
	public interface IBoundaryInfo
	{
		IFeatureClass FeatureClass { get; set; }
		ILayer Layer { get; set; }
		bool UseSelectedFeatures { get; set; }
		string AreaIDField { get; set; }
		string StoreIDField { get; set; }
		string StoreNameField { get; set; }
		string RingIDField { get; set; }
		string AreaDescField { get; set; }
		string WeightField { get; set; }
		int NumOfRecords { get; set; }
		esriBAReportSummarizationOptions SummarizationOptions { get; set; }
		/// <summary>True when reports cover the data layer without boundaries.</summary>
		bool NoBoundary { get; set; }
	}
}
