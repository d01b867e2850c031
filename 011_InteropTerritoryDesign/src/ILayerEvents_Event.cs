namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The .NET event of the layer events source. Subscribing through this interface makes the
    /// runtime create an ILayerEvents_EventProvider, which advises one sink per handler.
    /// </summary>
    [ComEventInterface(typeof(ESRI.ArcGIS.Carto.ILayerEvents), typeof(ILayerEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface ILayerEvents_Event
    {
        event ILayerEvents_VisibilityChangedEventHandler VisibilityChanged;
    }
}
