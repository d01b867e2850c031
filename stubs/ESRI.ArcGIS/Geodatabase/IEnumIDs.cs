// Stand-in for the host GIS framework's object ID enumerator interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IEnumIDs
	{
		/// <summary>The next ID, or -1 after the last.</summary>
		int Next();
		void Reset();
	}
}
