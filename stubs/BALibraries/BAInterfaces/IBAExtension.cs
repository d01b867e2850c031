// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geometry;

namespace BAInterfaces
{
	/// <summary>The product's extension of the host application.</summary>
	public interface IBAExtension
	{
		/// <summary>The extent that analyses work in; null for all data.</summary>
		IGeometry AnalysisExtent { get; }
	}
}
