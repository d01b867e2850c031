// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	/// <summary>The data that demographic values are computed from: the small areas and the variables.</summary>
	public interface IBADemoCalcDataSource
	{
		void Init(object dataset, object dataQuery, IFields fields, IFeatureClass featureClass);
	}
}
