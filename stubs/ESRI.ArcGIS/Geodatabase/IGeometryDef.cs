// Stand-in for the host GIS framework's geometry definition interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>The kind of shapes that a geometry field holds, and their coordinate system.</summary>
	public interface IGeometryDef
	{
		esriGeometryType GeometryType { get; }
		ISpatialReference SpatialReference { get; }
	}
}
