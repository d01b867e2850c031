// Stand-in for the host GIS framework's feature type enumeration (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public enum esriFeatureType
	{
		esriFTSimple = 1
	}
}
