// Stand-in for the host GIS framework's row interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A row of a table.</summary>
	public interface IRow
	{
	}
}
