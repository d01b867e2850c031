namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of TDLayerSummaryClass: it carries the IID of the default interface
    /// ITDLayerSummary, and CoClass names the class that creates the native object.
    /// </summary>
    [ComImport, Guid("2A0B0B68-5987-48AC-9F92-9E625F243395"), CoClass(typeof(TDLayerSummaryClass))]
    public interface TDLayerSummary : ITDLayerSummary
    {
    }
}
