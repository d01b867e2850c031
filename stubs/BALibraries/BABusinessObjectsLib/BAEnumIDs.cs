// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System.Runtime.InteropServices;

namespace BABusinessObjectsLib
{
	/// <summary>Coclass interface of BAEnumIDsClass: new BAEnumIDs() creates a BAEnumIDsClass.</summary>
	[ComImport, Guid("4E8B2C17-6A3D-4B9F-8C1E-2D7F5A6B3C06"), CoClass(typeof(BAEnumIDsClass))]
	public interface BAEnumIDs : IBAEnumIDs
	{
	}
}
