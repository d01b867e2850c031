namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of TDTerritoryIndexToolsClass: it carries the IID of the default interface
    /// ITDTerritoryIndexTools, and CoClass names the class that creates the native object.
    /// </summary>
    [ComImport, Guid("63FE6068-79A4-4D7F-BD8F-C974587DA741"), CoClass(typeof(TDTerritoryIndexToolsClass))]
    public interface TDTerritoryIndexTools : ITDTerritoryIndexTools
    {
    }
}
