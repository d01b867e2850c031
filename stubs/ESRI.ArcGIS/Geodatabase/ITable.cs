// Stand-in for the host GIS framework's table interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface ITable
	{
		IFields Fields { get; }
		/// <summary>A cursor over the rows; a null filter gives every row.</summary>
		ICursor Search(IQueryFilter QueryFilter, bool Recycling);
	}
}
