// Stand-in for the host GIS framework's cursor interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface ICursor
	{
		/// <summary>The next row, or null after the last.</summary>
		IRow NextRow();
	}
}
