// Stand-in for the host GIS framework's row buffer interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>The values of a row, one per field of its table.</summary>
	public interface IRowBuffer
	{
		IFields Fields { get; }
		object get_Value(int Index);
		void set_Value(int Index, object Value);
	}
}
