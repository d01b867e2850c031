// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
using System.Runtime.InteropServices;

namespace BDSLib
{
	/// <summary>Coclass interface of BDSReaderClass: new BDSReader() creates a reader that Load fills.</summary>
	[ComImport, Guid("8D2F6A5B-0E71-4F3D-C052-6B1D9E0F7A10"), CoClass(typeof(BDSReaderClass))]
	public interface BDSReader : IBDSReader2
	{
		void Load(string path);
	}
}
