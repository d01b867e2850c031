// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	/// <summary>A collection of demographic variables that features can be enriched with.</summary>
	public interface IDataCollection
	{
		string CollectionName { get; set; }
		string GetDefaultCollectionName();
		void CheckDataAvailable();
		IArray GetListOfVariables();
		IDataCollectionCalcResults CalculateFeatures(IFeatureCursor featureCursor, IArray variables, ITrackCancel trackCancel, IGPMessages messages);
	}
}
