// Stand-in for the host GIS framework's field collection interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFields
	{
		int FieldCount { get; }
		IField get_Field(int Index);
		/// <summary>The index of the named field (case-insensitive), or -1.</summary>
		int FindField(string Name);
	}
}
