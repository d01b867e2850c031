// Stand-in for the host GIS framework's topological operator interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface ITopologicalOperator
	{
		bool IsKnownSimple { get; }
		void Simplify();
		/// <summary>The part of this geometry that the other covers, of the dimension given.</summary>
		IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
		IGeometry Union(IGeometry other);
		/// <summary>Makes this geometry the union of the geometries given.</summary>
		void ConstructUnion(IEnumGeometry geometries);
	}
}
