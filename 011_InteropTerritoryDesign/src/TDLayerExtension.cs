namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of TDLayerExtensionClass: it carries the IID of the default interface
    /// ITDLayer, and CoClass names the class that creates the native object.
    /// </summary>
    [ComImport, Guid("802DFBD3-BC7F-4E7A-88D9-383C1807EAE7"), CoClass(typeof(TDLayerExtensionClass))]
    public interface TDLayerExtension : ITDLayer, ITDEditTerritoriesEvents_Event
    {
    }
}
