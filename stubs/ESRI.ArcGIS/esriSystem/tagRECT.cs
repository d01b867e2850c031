// Stand-in for the host GIS framework's pixel rectangle structure (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public struct tagRECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}
}
