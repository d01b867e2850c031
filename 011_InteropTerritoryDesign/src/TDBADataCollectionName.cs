namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDBADataCollectionNameClass, over its default interface
    /// ITDBADataCollectionName. The code gives no IID for that interface, so this one has none
    /// either.
    /// </summary>
    public interface TDBADataCollectionName : ITDBADataCollectionName
    {
    }
}
