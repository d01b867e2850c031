// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	public interface IBADemoCalcMethod
	{
		/// <summary>The demographic values of the area of the geometry.</summary>
		IBADemoCalcSummary CalculateGeom(IGeometry geometry, bool recycling);
	}
}
