// Stand-in for the host GIS framework's feature interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A row of a feature class.</summary>
	public interface IFeature : IRow, IFeatureBuffer
	{
		/// <summary>A copy of the shape that the caller may change.</summary>
		IGeometry ShapeCopy { get; }
		IObjectClass Class { get; }
	}
}
