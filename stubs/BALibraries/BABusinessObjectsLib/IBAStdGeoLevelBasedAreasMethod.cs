// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	/// <summary>Sums the values of standard-geography areas given by their object IDs.</summary>
	public interface IBAStdGeoLevelBasedAreasMethod
	{
		IBADemoCalcSummary CalculateByOIDs(IEnumIDs ids, IFeatureClass featureClass, bool recycling);
	}
}
