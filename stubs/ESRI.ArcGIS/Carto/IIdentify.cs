// Stand-in for the host GIS framework's identify interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	public interface IIdentify
	{
		IArray Identify(IGeometry pGeom);
	}
}
