namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDCreateEmptyTerritoriesParametersClass, over its default interface
    /// IClone. The code gives no IID for that interface, so this one has none either.
    /// </summary>
    public interface TDCreateEmptyTerritoriesParameters : ESRI.ArcGIS.esriSystem.IClone
    {
    }
}
