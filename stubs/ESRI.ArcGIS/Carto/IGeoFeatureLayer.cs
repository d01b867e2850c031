// Stand-in for the host GIS framework's geographic feature layer interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
	public interface IGeoFeatureLayer : IFeatureLayer
	{
		/// <summary>The feature class that the layer draws (with its joins).</summary>
		IFeatureClass DisplayFeatureClass { get; }
		IFeatureCursor SearchDisplayFeatures(IQueryFilter queryFilter, bool recycling);
	}
}
