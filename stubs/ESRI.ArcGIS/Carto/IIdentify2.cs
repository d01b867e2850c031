// Stand-in for the host GIS framework's identify interface, second version (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	public interface IIdentify2
	{
		IArray Identify(IGeometry pGeom, ITrackCancel pTrackCancel);
		double Scale { set; }
	}
}
