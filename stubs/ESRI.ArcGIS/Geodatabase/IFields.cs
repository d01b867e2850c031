// Stand-in for the host GIS framework's fields collection interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFields
	{
	}
}
