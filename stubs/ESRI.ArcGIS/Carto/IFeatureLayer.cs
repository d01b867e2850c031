// Stand-in for the host GIS framework's feature layer interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
	/// <summary>A layer that draws the features of a feature class.</summary>
	public interface IFeatureLayer : ILayer
	{
		IFeatureClass FeatureClass { get; }
	}
}
