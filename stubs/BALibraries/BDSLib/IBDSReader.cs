// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	/// <summary>The contents of an open BDS file.</summary>
	public interface IBDSReader
	{
		/// <summary>The display name of the BDS.</summary>
		string Name { get; }
		/// <summary>The language of the BDS's scripts: "VB" or "Python".</summary>
		string ScriptLanguage { get; }
		IBDSSummarizations Summarizations { get; }
		/// <summary>The dataset layer of the standard geography that the BDS belongs to; empty for none.</summary>
		string StandardLayerDatasetID { get; }
	}
}
