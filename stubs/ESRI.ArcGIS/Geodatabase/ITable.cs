// Stand-in for the host GIS framework's table interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface ITable
	{
		IFields Fields { get; }
		bool HasOID { get; }
		string OIDFieldName { get; }
		int FindField(string Name);
		/// <summary>A cursor over the rows; a null filter gives every row.</summary>
		ICursor Search(IQueryFilter QueryFilter, bool Recycling);
		int RowCount(IQueryFilter QueryFilter);
		IRow GetRow(int OID);
		/// <summary>A new row with an object ID; Store writes it.</summary>
		IRow CreateRow();
		IRowBuffer CreateRowBuffer();
		/// <summary>A cursor that adds rows.</summary>
		ICursor Insert(bool useBuffering);
	}
}
