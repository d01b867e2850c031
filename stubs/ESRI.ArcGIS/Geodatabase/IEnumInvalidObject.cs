// Stand-in for the host GIS framework's invalid object enumerator interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>The rows that a conversion could not copy.</summary>
	public interface IEnumInvalidObject
	{
	}
}
