// Stand-in for the host GIS framework's spatial filter coclass interface (stubs/ESRI.ArcGIS, see README).
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Coclass interface of SpatialFilterClass: new SpatialFilter() creates a SpatialFilterClass.</summary>
	[ComImport, Guid("7A3D1B58-2C4E-4E9F-8B1A-5D6C7E8F9A03"), CoClass(typeof(SpatialFilterClass))]
	public interface SpatialFilter : ISpatialFilter
	{
	}
}
