namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDSeedPointsContainerLayerClass, over its default interface
    /// ITDUniqueObject. The code gives no IID for that interface, so this one has none either.
    /// </summary>
    public interface TDSeedPointsContainerLayer : ITDUniqueObject
    {
    }
}
