// Stand-in for the host GIS framework's geometry enumerator interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface IEnumGeometry
	{
		/// <summary>The next geometry, or null after the last.</summary>
		IGeometry Next();
		void Reset();
	}
}
