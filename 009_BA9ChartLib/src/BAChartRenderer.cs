using System.Runtime.InteropServices;

namespace BA9ChartLib
{
    /// <summary>
    /// Coclass interface of the generic renderer, with the IID of its default interface
    /// IBAChartRenderer.
    /// </summary>
    [ComImport, Guid("9901AADA-4EF1-49B3-9434-DEB0FAC3B254"), CoClass(typeof(BAChartRendererClass))]
    public interface BAChartRenderer : IBAChartRenderer
    {
    }
}
