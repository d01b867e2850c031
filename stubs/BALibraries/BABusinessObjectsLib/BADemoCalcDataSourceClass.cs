// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	public class BADemoCalcDataSourceClass : BADemoCalcDataSource
	{
		public void Init(object dataset, object dataQuery, IFields fields, IFeatureClass featureClass)
		{
			throw new NotImplementedException("The demographic data source comes with the report calculators.");
		}
	}
}
