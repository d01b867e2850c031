// Stand-in for the host GIS framework's spatial reference interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	/// <summary>A coordinate system.</summary>
	public interface ISpatialReference
	{
		string Name { get; }
		/// <summary>The well-known code of the coordinate system, 0 when it has none.</summary>
		int FactoryCode { get; }
	}
}
