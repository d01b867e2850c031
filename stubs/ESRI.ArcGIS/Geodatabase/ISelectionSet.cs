// Stand-in for the host GIS framework's selection set interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A set of object IDs of a table.</summary>
	public interface ISelectionSet
	{
		int Count { get; }
		IEnumIDs IDs { get; }
		void Add(int OID);
		/// <summary>A cursor over the selected rows that the filter keeps.</summary>
		void Search(IQueryFilter pQueryFilter, bool Recycling, out ICursor ppCursor);
	}
}
