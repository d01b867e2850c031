// Stand-in for the host GIS framework's 64-bit size structure (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public struct _ULARGE_INTEGER
	{
		public ulong QuadPart;
	}
}
