// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	public interface ISummarizePointsParameters2
	{
		/// <summary>The input fields (or, for the other fields, their roles) and the output fields they became, for one group of fields.</summary>
		void GetFieldsNamesMap(out string[] sourceNames, out string[] outputNames, esriBASummarizePointsAnalysisIndexes index);
	}
}
