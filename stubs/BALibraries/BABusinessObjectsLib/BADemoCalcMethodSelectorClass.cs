// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): it
// chooses how an area's values are computed from the data source. There is one method here,
// WeightedCentroidsMethod, which serves geometries (the small areas whose centroid lies inside)
// and standard-geography areas by object ID.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	public class BADemoCalcMethodSelectorClass : BADemoCalcMethodSelector
	{
		private WeightedCentroidsMethod m_method;

		public void Init(BADemoCalcDataSource dataSource, ITrackCancel trackCancel)
		{
			m_method = new WeightedCentroidsMethod((BADemoCalcDataSourceClass)dataSource);
		}

		public IBADemoCalcMethod FindBestMethod(IGeometry geometry, IPropertySet properties)
		{
			return Method;
		}

		public IBADemoCalcMethod GetMethod(esriBADemoCalcMethods method, bool init)
		{
			if (method != esriBADemoCalcMethods.esriBADCMStdGeoLevelBasedAreas && method != esriBADemoCalcMethods.esriBADCMWeightedCentroids)
				throw new NotSupportedException("The demographic method " + method + " is not available here.");
			return Method;
		}

		private WeightedCentroidsMethod Method
		{
			get
			{
				if (m_method == null)
					throw new InvalidOperationException("The method selector has no data source (Init was not called).");
				return m_method;
			}
		}
	}
}
