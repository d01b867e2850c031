namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of TDRestrictedAreasContainerLayerClass: it carries the IID of the default
    /// interface ITDRestrictedAreasContainerLayer, and CoClass names the class that creates the
    /// native object.
    /// </summary>
    [ComImport, Guid("31A8213B-6B4E-4CD9-A462-E473A947E29E"), CoClass(typeof(TDRestrictedAreasContainerLayerClass))]
    public interface TDRestrictedAreasContainerLayer : ITDRestrictedAreasContainerLayer
    {
    }
}
