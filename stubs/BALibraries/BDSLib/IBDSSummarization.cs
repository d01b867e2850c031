// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	/// <summary>A variable of a BDS: a summary of one of its fields.</summary>
	public interface IBDSSummarization
	{
		string Name { get; set; }
		string Alias { get; set; }
		string FieldName { get; set; }
		string Category { get; set; }
		esriFieldType Type { get; set; }
	}
}
