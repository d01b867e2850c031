// Stand-in for the host GIS framework's name object interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public interface IName
	{
		string NameString { get; set; }
		object Open();
	}
}
