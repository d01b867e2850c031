using System.Runtime.InteropServices;

namespace BA9ChartLib
{
    /// <summary>
    /// Coclass interface of the four-quadrant renderer, with the IID of its default interface
    /// IChart4QuadrantRenderer.
    /// </summary>
    [ComImport, Guid("FD188847-E687-4E1D-8ED8-9CD771C4013F"), CoClass(typeof(Chart4QuadrantRendererClass))]
    public interface Chart4QuadrantRenderer : IChart4QuadrantRenderer
    {
    }
}
