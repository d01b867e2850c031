// Stand-in for the host GIS framework's polygon coclass interface (stubs/ESRI.ArcGIS, see README).
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geometry
{
	/// <summary>Coclass interface of PolygonClass: new Polygon() creates a PolygonClass.</summary>
	[ComImport, Guid("2B6E4F13-9A7C-4D8E-B5F1-3C2D1E0F9A04"), CoClass(typeof(PolygonClass))]
	public interface Polygon : IPolygon
	{
	}
}
