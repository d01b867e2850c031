// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	/// <summary>A variable of a BDS: a summary of one of its fields, or a script over other variables.</summary>
	public interface IBDSSummarization
	{
		string Name { get; set; }
		string Alias { get; set; }
		string FieldName { get; set; }
		string Category { get; set; }
		esriFieldType Type { get; set; }
		/// <summary>How the values of several areas are combined: SUM, AVG, ...</summary>
		string SummaryType { get; set; }
		/// <summary>The variables that the script uses, separated by ';' or ','.</summary>
		string UsedFields { get; set; }
		/// <summary>The script that computes a calculated variable; empty for a field.</summary>
		string SummarizationScript { get; set; }
	}
}
