// Stand-in for the host GIS framework's field interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IField
	{
		string Name { get; }
	}
}
