// Stand-in for the host GIS framework's stream interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public interface IStream
	{
	}
}
