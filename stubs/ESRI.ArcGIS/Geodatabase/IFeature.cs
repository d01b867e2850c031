// Stand-in for the host GIS framework's feature interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFeature
	{
	}
}
