// Stand-in for the host GIS framework's pixel point structure (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public struct tagPOINT
	{
		public int x;
		public int y;
	}
}
