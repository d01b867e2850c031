// Stand-in for the host GIS framework's signed 64-bit integer structure (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public struct _LARGE_INTEGER
	{
		public long QuadPart;
	}
}
