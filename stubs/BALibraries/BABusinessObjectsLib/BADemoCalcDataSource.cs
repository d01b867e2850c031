// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System.Runtime.InteropServices;

namespace BABusinessObjectsLib
{
	/// <summary>Coclass interface of BADemoCalcDataSourceClass.</summary>
	[ComImport, Guid("5A9C3D28-7B4E-4C0A-9D2F-3E8A6B7C4D07"), CoClass(typeof(BADemoCalcDataSourceClass))]
	public interface BADemoCalcDataSource : IBADemoCalcDataSource
	{
	}
}
