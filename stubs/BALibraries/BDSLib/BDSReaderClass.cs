// Stand-in for the product's native BDS library (stubs/BALibraries, see README): a BDS file read by
// BDSReaderProviderClass.
namespace BDSLib
{
	public class BDSReaderClass : IBDSReader
	{
		public BDSReaderClass(string name, string scriptLanguage, IBDSSummarizations summarizations)
		{
			Name = name;
			ScriptLanguage = scriptLanguage;
			Summarizations = summarizations;
		}

		public string Name { get; private set; }
		public string ScriptLanguage { get; private set; }
		public IBDSSummarizations Summarizations { get; private set; }
	}
}
