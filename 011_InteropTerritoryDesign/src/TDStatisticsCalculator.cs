namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of TDStatisticsCalculatorClass: it carries the IID of the default
    /// interface ITDStatisticsCalculator, and CoClass names the class that creates the native
    /// object.
    /// </summary>
    [ComImport, Guid("96CEDB8F-2D6A-4912-9250-48E46431C005"), CoClass(typeof(TDStatisticsCalculatorClass))]
    public interface TDStatisticsCalculator : ITDStatisticsCalculator
    {
    }
}
