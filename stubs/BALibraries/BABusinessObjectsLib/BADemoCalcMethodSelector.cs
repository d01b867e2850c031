// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System.Runtime.InteropServices;

namespace BABusinessObjectsLib
{
	/// <summary>Coclass interface of BADemoCalcMethodSelectorClass.</summary>
	[ComImport, Guid("6B0D4E39-8C5F-4D1B-AE30-4F9B7C8D5E08"), CoClass(typeof(BADemoCalcMethodSelectorClass))]
	public interface BADemoCalcMethodSelector : IBADemoCalcMethodSelector
	{
	}
}
