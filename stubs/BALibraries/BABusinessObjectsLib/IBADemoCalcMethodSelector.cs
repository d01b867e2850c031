// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	/// <summary>Chooses the method that computes the values of an area.</summary>
	public interface IBADemoCalcMethodSelector
	{
		void Init(BADemoCalcDataSource dataSource, ITrackCancel trackCancel);
		IBADemoCalcMethod FindBestMethod(IGeometry geometry, IPropertySet properties);
		IBADemoCalcMethod GetMethod(esriBADemoCalcMethods method, bool init);
	}
}
