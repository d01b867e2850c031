// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	/// <summary>A method that computes the values of several areas at once.</summary>
	public interface IBADemoCalcMethodGE
	{
		IBADemoCalcSummary[] CalculateFeatures(IFeature[] features, bool recycling, bool useCheapRequest);
		IBADemoCalcSummary[] CalculateGeoms(IGeometry[] geoms, bool recycling, bool useCheapRequest);
		int MaxFeaturesCount { get; }
		ITrackCancel TrackCancel { set; }
		esriBADemoCalcMethods Type { get; }
		void CleanUpCachedData();
	}
}
