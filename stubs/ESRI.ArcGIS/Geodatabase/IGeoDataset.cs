// Stand-in for the host GIS framework's geographic dataset interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	public interface IGeoDataset
	{
		ISpatialReference SpatialReference { get; }
		IEnvelope Extent { get; }
	}
}
