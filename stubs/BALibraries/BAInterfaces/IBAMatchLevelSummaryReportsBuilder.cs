// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;

namespace BAInterfaces
{
	/// <summary>Counts the points of a customer layer by match level.</summary>
	public interface IBAMatchLevelSummaryReportsBuilder
	{
		IStringArray Build();
	}
}
