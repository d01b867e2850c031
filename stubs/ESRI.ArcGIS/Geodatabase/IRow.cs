// Stand-in for the host GIS framework's row interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A row of a table.</summary>
	public interface IRow : IRowBuffer
	{
		bool HasOID { get; }
		int OID { get; }
		ITable Table { get; }
		/// <summary>Writes the row's values to its table.</summary>
		void Store();
		void Delete();
	}
}
