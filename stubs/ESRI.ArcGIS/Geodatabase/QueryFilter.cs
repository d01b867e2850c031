// Stand-in for the host GIS framework's query filter coclass interface (stubs/ESRI.ArcGIS, see README).
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Coclass interface of QueryFilterClass: new QueryFilter() creates a QueryFilterClass.</summary>
	[ComImport, Guid("1C2A7E34-8D5B-4F0A-A6E3-7B9E2D4C6F02"), CoClass(typeof(QueryFilterClass))]
	public interface QueryFilter : IQueryFilter
	{
	}
}
