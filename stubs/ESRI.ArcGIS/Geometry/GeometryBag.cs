// Stand-in for the host GIS framework's geometry bag coclass interface (stubs/ESRI.ArcGIS, see README).
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geometry
{
	/// <summary>Coclass interface of GeometryBagClass: new GeometryBag() creates a GeometryBagClass.</summary>
	[ComImport, Guid("6D1C8A29-4B3E-4F7A-9C2D-8E5F4A3B2C05"), CoClass(typeof(GeometryBagClass))]
	public interface GeometryBag : IGeometry, IGeometryCollection
	{
	}
}
