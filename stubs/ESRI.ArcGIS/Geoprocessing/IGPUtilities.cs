// Stand-in for the host GIS framework's geoprocessing utilities interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	public interface IGPUtilities
	{
		/// <summary>True when the parameter's value comes from another tool's output.</summary>
		bool IsDerived(IGPParameter parameter);
		/// <summary>The feature class of a layer value, and the filter of its definition query.</summary>
		void DecodeFeatureLayer(IGPValue Value, out IFeatureClass featureClass, out IQueryFilter queryFilter);
		/// <summary>The layer of a layer value.</summary>
		ILayer DecodeLayer(IGPValue Value);
	}
}
