namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Creates a territory-design layer over an alignment feature layer, in the shape
    /// TDLayerFactoryClass implements. The code gives no IID for it.
    /// </summary>
    public interface ITDLayerFactory
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        ITDLayer CreateTDLayer([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.IFeatureLayer AlignmentLayer, [In, MarshalAs(UnmanagedType.BStr)] string KeyField, [In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string Location, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
    }
}
