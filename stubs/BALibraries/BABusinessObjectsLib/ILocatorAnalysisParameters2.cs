// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	public interface ILocatorAnalysisParameters2
	{
		/// <summary>The output field names and the input fields they come from, for one group of fields.</summary>
		void GetFieldsNamesMap(out string[] outputNames, out string[] sourceNames, esriBALocatorAnalysisIndexes index);
	}
}
