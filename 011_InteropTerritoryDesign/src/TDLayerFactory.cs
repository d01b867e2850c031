namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDLayerFactoryClass, over its default interface ITDLayerFactory. The
    /// code gives no IID for that interface, so this one has none either.
    /// </summary>
    public interface TDLayerFactory : ITDLayerFactory
    {
    }
}
