// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	public interface IBDSSummarization4 : IBDSSummarization
	{
		/// <summary>What a calculated variable computes: "Percentage,...", "Average,...", "Index" or "Script".</summary>
		string CalcType { get; set; }
		/// <summary>The language of the script: "VB", "Python" or "JavaScript".</summary>
		string ScriptLanguage { get; set; }
		/// <summary>The base of an index variable: the value that gives 100.</summary>
		double IndexBaseValue { get; set; }
		/// <summary>The variable of an index whose share of the field is indexed, when there is one.</summary>
		string PercentageField { get; set; }
		/// <summary>The field whose values weight an average (SummaryType AVG); empty for equal weights.</summary>
		string WeightField { get; set; }
	}
}
