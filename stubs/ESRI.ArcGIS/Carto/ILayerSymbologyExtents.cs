// Stand-in for the host GIS framework's layer symbology extents interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	public interface ILayerSymbologyExtents
	{
		void ExpandRegionForSymbols(IDisplay pDisplay, IGeometry pRegion);
	}
}
