// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
using System.Runtime.InteropServices;

namespace BDSLib
{
	/// <summary>Coclass interface of BDSSummarizationClass: new BDSSummarization() creates a BDSSummarizationClass.</summary>
	[ComImport, Guid("7C1E5F4A-9D60-4E2C-BF41-5A0C8D9E6F09"), CoClass(typeof(BDSSummarizationClass))]
	public interface BDSSummarization : IBDSSummarization4, IBDSSummarizationDefaults
	{
	}
}
