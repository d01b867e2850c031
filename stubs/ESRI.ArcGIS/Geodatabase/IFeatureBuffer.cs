// Stand-in for the host GIS framework's feature buffer interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>The values and the shape of a feature.</summary>
	public interface IFeatureBuffer : IRowBuffer
	{
		IGeometry Shape { get; set; }
	}
}
