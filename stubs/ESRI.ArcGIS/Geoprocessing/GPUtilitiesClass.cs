// Stand-in for the host GIS framework's geoprocessing utilities (stubs/ESRI.ArcGIS, see README).
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPUtilitiesClass : IGPUtilities
	{
		public bool IsDerived(IGPParameter parameter)
		{
			return parameter != null && parameter.ParameterType == esriGPParameterType.esriGPParameterTypeDerived;
		}

		public void DecodeFeatureLayer(IGPValue Value, out IFeatureClass featureClass, out IQueryFilter queryFilter)
		{
			throw new NotImplementedException("Layer values come with the summary reports tool.");
		}

		public ILayer DecodeLayer(IGPValue Value)
		{
			throw new NotImplementedException("Layer values come with the summary reports tool.");
		}
	}
}
