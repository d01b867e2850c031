// Stand-in for the host GIS framework's query filter interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Selects the rows a search returns.</summary>
	public interface IQueryFilter
	{
	}
}
