namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDTerritoryCentersLayerClass, over its default interface
    /// ITDTerritoryCentersLayer. The code gives no IID for that interface, so this one has none
    /// either.
    /// </summary>
    public interface TDTerritoryCentersLayer : ITDTerritoryCentersLayer
    {
    }
}
