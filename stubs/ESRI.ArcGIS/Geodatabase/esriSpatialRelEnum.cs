// Stand-in for the host GIS framework's spatial relation enumeration (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public enum esriSpatialRelEnum
	{
		esriSpatialRelUndefined = 0,
		esriSpatialRelIntersects = 1,
		esriSpatialRelEnvelopeIntersects = 2,
		esriSpatialRelContains = 7,
		esriSpatialRelWithin = 8
	}
}
