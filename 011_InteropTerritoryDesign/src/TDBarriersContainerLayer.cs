namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDBarriersContainerLayerClass. The code does not say which of its
    /// interfaces is the default one, so this one has no base and no IID.
    /// </summary>
    public interface TDBarriersContainerLayer
    {
    }
}
