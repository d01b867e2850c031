// Stand-in for the host GIS framework's metadata synchronisation values (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public enum esriMetadataSyncAction
	{
	}
}
