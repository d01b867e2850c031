/*
 * Declares the IUnknown-based event interface with the same members as ITDEngineContext, but
 * without the restricted and hidden type-library flags. The first five name lookups appear in a
 * different order from ITDEngineContext, and the remaining members follow the same order. Since
 * the vtable follows declaration order, each interface must keep its own sequence. Alongside the
 * interface sits one .NET delegate per member, copying that member's parameters and marshaling
 * attributes. The delegates are marked ComVisible(false), so they stay out of the exported type
 * library and serve managed code only.
 */
namespace Interop.TerritoryDesign
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface ITDEngineEvents
    /// </summary>
    [Guid("C7920813-323E-41C3-880D-C4D7290DE58F"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDEngineEvents
    {
        #region Events
        /// <summary>
        /// In this interface GetImportVarsTableName comes second and GetDatasourceName fifth.
        /// Reordering either interface to match the other would misroute calls made through its own
        /// vtable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetAlignmentLayerName([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetImportVarsTableName([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        /// <summary>
        /// Seed points and barriers are looked up from the old IName alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetSeedPointsName([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetBarriersName([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetDatasourceName([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        /// <summary>
        /// Both the old path and the returned path are BSTRs, converted to and from .NET strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTerritoryNetworkIndexPath([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.BStr)] string OldName);
        /// <summary>
        /// None of these notifications return a value. A failing HRESULT reaches the caller only as
        /// a .NET exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSaving([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSaved([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnTDLayerContentsChanged([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
        /// <summary>
        /// The bool result is a VARIANT_BOOL (-1 for true, 0 for false).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool OnShowTDLayerPropertySheet([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool OnShowTDLevelPropertySheet([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level);
        /// <summary>
        /// Level is a 32-bit int, and the map coordinates and tolerance are doubles. The returned
        /// BSTR is freed by the marshaler after conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string OnGetLevelToolTipText([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level, [In] double MapX, [In] double MapY, [In] double Tolerance);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnBuildTerritoryIndexRequest([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IFeatureClass FeatureClass);
        /// <summary>
        /// pvbCancel is passed by reference, so whatever the callee writes is visible to the caller
        /// after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnImportChargeableData([In, MarshalAs(UnmanagedType.BStr)] string bstrVariables, int nRecordsNum, [MarshalAs(UnmanagedType.IUnknown)] object pDataSource, ref bool pvbCancel);
        #endregion
    }

    /// <summary>
    /// Each delegate below repeats one member's parameter list and MarshalAs attributes, including
    /// the return marshaling, so any method with a matching signature can be bound to it.
    /// </summary>
    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public delegate ESRI.ArcGIS.esriSystem.IName ITDEngineEvents_GetAlignmentLayerNameEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);

    /// <summary>
    /// Takes the old IName alone, like GetSeedPointsName.
    /// </summary>
    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public delegate ESRI.ArcGIS.esriSystem.IName ITDEngineEvents_GetBarriersNameEventHandler([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);

    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public delegate ESRI.ArcGIS.esriSystem.IName ITDEngineEvents_GetDatasourceNameEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);

    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public delegate ESRI.ArcGIS.esriSystem.IName ITDEngineEvents_GetImportVarsTableNameEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);

    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public delegate ESRI.ArcGIS.esriSystem.IName ITDEngineEvents_GetSeedPointsNameEventHandler([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);

    /// <summary>
    /// Takes and returns the path as strings.
    /// </summary>
    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public delegate string ITDEngineEvents_GetTerritoryNetworkIndexPathEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.BStr)] string OldName);

    [ComVisible(false)]
    public delegate void ITDEngineEvents_OnBuildTerritoryIndexRequestEventHandler([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IFeatureClass FeatureClass);

    /// <summary>
    /// Mirrors OnGetLevelToolTipText.
    /// </summary>
    [ComVisible(false)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public delegate string ITDEngineEvents_OnGetLevelToolTipTextEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level, [In] double MapX, [In] double MapY, [In] double Tolerance);

    /// <summary>
    /// For a multicast instance, the same pvbCancel reference is handed to each handler in turn.
    /// For example, if the first handler sets it to true and the second leaves it alone, the
    /// invoker sees true.
    /// </summary>
    [ComVisible(false)]
    public delegate void ITDEngineEvents_OnImportChargeableDataEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrVariables, int nRecordsNum, [MarshalAs(UnmanagedType.IUnknown)] object pDataSource, ref bool pvbCancel);

    [ComVisible(false)]
    public delegate void ITDEngineEvents_OnSavedEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);

    [ComVisible(false)]
    public delegate void ITDEngineEvents_OnSavingEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);

    /// <summary>
    /// For a multicast instance, the invoker receives only the last handler's return value. For
    /// example, if handlers return true then false, the result is false.
    /// </summary>
    [ComVisible(false)]
    public delegate bool ITDEngineEvents_OnShowTDLayerPropertySheetEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);

    [ComVisible(false)]
    public delegate bool ITDEngineEvents_OnShowTDLevelPropertySheetEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level);

    /// <summary>
    /// Mirrors OnTDLayerContentsChanged with a single ITDLayer argument.
    /// </summary>
    [ComVisible(false)]
    public delegate void ITDEngineEvents_OnTDLayerContentsChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
}
