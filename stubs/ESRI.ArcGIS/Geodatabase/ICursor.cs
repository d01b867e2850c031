// Stand-in for the host GIS framework's cursor interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface ICursor
	{
		IFields Fields { get; }
		int FindField(string Name);
		/// <summary>The next row, or null after the last.</summary>
		IRow NextRow();
		/// <summary>Adds a row with the buffer's values (an insert cursor); returns its object ID.</summary>
		object InsertRow(IRowBuffer buffer);
		/// <summary>Writes the inserted rows.</summary>
		void Flush();
	}
}
