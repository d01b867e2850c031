// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
namespace BDSLib
{
	/// <summary>Opens BDS files for reading.</summary>
	public interface IBDSReaderProvider2
	{
		/// <summary>A reader (IBDSReader) of the BDS file; throws when the file cannot be read.</summary>
		object GetBDSReader2(string path, bool readOnly);
	}
}
