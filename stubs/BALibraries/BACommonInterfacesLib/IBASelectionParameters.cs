// Stand-in for the product's native common interfaces library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geometry;

namespace BACommonInterfacesLib
{
	public interface IBASelectionParameters
	{
		/// <summary>The extent that the analysis works in; null for all data.</summary>
		IGeometry AnalysisExtent { get; set; }
	}
}
