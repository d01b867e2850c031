// Stand-in for the host GIS framework's spatial filter interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A query filter that also keeps the features whose shape has a relation to a geometry.</summary>
	public interface ISpatialFilter : IQueryFilter
	{
		IGeometry Geometry { get; set; }
		string GeometryField { get; set; }
		esriSpatialRelEnum SpatialRel { get; set; }
	}
}
