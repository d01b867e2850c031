// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;

namespace BAInterfaces
{
	/// <summary>Runs templates for the boundaries of a layer.</summary>
	public interface IBABatchReportsBuilder
	{
		IStringArray Build();
	}
}
