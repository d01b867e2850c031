// Stand-in for the host GIS framework's feature class interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFeatureClass
	{
	}
}
