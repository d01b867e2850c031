namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDLevelTerritoriesOptionsClass, over its default interface IClone. The
    /// code gives no IID for that interface, so this one has none either.
    /// </summary>
    public interface TDLevelTerritoriesOptions : ESRI.ArcGIS.esriSystem.IClone
    {
    }
}
