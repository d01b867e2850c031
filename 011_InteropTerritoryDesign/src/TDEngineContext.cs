namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of TDEngineContextClass: it carries the IID of the default interface
    /// ITDEngineContext, and CoClass names the class that creates the native object.
    /// </summary>
    [ComImport, Guid("EE7061A5-2481-4C3D-BD06-FEAC18B819F4"), CoClass(typeof(TDEngineContextClass))]
    public interface TDEngineContext : ITDEngineContext
    {
    }
}
