// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	public class BADemoCalcMethodSelectorClass : BADemoCalcMethodSelector
	{
		public void Init(BADemoCalcDataSource dataSource, ITrackCancel trackCancel)
		{
			throw new NotImplementedException("The demographic methods come with the report calculators.");
		}

		public IBADemoCalcMethod FindBestMethod(IGeometry geometry, IPropertySet properties)
		{
			throw new NotImplementedException("The demographic methods come with the report calculators.");
		}

		public IBADemoCalcMethod GetMethod(esriBADemoCalcMethods method, bool init)
		{
			throw new NotImplementedException("The demographic methods come with the report calculators.");
		}
	}
}
