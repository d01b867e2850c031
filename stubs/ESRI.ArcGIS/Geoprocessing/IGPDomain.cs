// Stand-in for the host GIS framework's geoprocessing domain interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>The values that a parameter allows.</summary>
	public interface IGPDomain
	{
		/// <summary>An empty message when the value is allowed, else an error.</summary>
		IGPMessage MemberOf(IGPValue Value);
	}
}
