/*
 * Declares a COM interface imported into .NET that passes territory-design events and name
 * lookups. Several lookups take an ITDLayer and an old IName and return a replacement IName, and
 * the rest are notifications, property-sheet requests and a tooltip request. ComImport with
 * InterfaceIsIUnknown means .NET calls each member through a vtable slot fixed by its declaration
 * order. Members therefore must not be reordered, inserted or removed. The FRestricted and FHidden
 * type-library flags keep the interface out of macro languages and object browsers.
 */
namespace Interop.TerritoryDesign
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface ITDEngineContext
    /// </summary>
    [Guid("EE7061A5-2481-4C3D-BD06-FEAC18B819F4"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FRestricted | TypeLibTypeFlags.FHidden)]
    public interface ITDEngineContext
    {
        #region Events
        /// <summary>
        /// MethodImpl InternalCall with MethodCodeType.Runtime means the runtime's COM wrapper
        /// supplies the body, and every member below carries the same pair. The returned IName is
        /// marshaled as an interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetAlignmentLayerName([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        /// <summary>
        /// This has the same shape as GetAlignmentLayerName. ITDEngineEvents declares the same
        /// member in a later slot, so the two interfaces' layouts are not interchangeable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetDatasourceName([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        /// <summary>
        /// The seed-point and barrier lookups take only the old IName and have no ITDLayer
        /// argument, unlike the layer-bound lookups.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetSeedPointsName([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetBarriersName([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IName GetImportVarsTableName([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
        /// <summary>
        /// Here the old name and the result travel as BSTR strings instead of IName objects, and
        /// the marshaler converts them to and from .NET strings. A null string passes as a null
        /// BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTerritoryNetworkIndexPath([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In, MarshalAs(UnmanagedType.BStr)] string OldName);
        /// <summary>
        /// Because this interface is declared without PreserveSig, a failing HRESULT from this or
        /// any other member is thrown as a .NET exception rather than returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSaving([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSaved([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnTDLayerContentsChanged([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
        /// <summary>
        /// A bool with no MarshalAs uses the COM default, VARIANT_BOOL, where true is -1 and false
        /// is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool OnShowTDLayerPropertySheet([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool OnShowTDLevelPropertySheet([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level);
        /// <summary>
        /// Level is a 32-bit int, and MapX, MapY and Tolerance are 8-byte doubles passed by value.
        /// The returned BSTR is converted to a .NET string and then freed by the marshaler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string OnGetLevelToolTipText([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level, [In] double MapX, [In] double MapY, [In] double Tolerance);
        /// <summary>
        /// This notification takes an IFeatureClass, not an ITDLayer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnBuildTerritoryIndexRequest([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IFeatureClass FeatureClass);
        /// <summary>
        /// pDataSource arrives as a raw IUnknown typed as object. pvbCancel is a by-reference
        /// VARIANT_BOOL, so a value assigned to it is copied back to the caller when the call
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnImportChargeableData([In, MarshalAs(UnmanagedType.BStr)] string bstrVariables, int nRecordsNum, [MarshalAs(UnmanagedType.IUnknown)] object pDataSource, ref bool pvbCancel);
        #endregion
    }
}
