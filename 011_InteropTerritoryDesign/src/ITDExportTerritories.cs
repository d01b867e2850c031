/*
 * Declares an IUnknown-based COM interface with four export operations. Each operation writes
 * territory data to a named result and ends with an overwrite flag and an ITrackCancel marked
 * optional. Calls bind to vtable slots in declaration order, so the members must keep their
 * sequence.
 */
namespace Interop.TerritoryDesign
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface ITDExportTerritories
    /// </summary>
    [Guid("1F1CC2FF-8676-47C4-994F-85FF7A6575B4"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDExportTerritories
    {
        #region Methods
        /// <summary>
        /// The output location is an IWorkspaceName here, while the next two methods take an
        /// IWorkspace. IDFieldIndex is a 32-bit integer passed by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ExportTerritoriesDatabase([In] int IDFieldIndex, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IWorkspaceName WorkspaceName, [In, MarshalAs(UnmanagedType.BStr)] string ResultDatabaseName, [In] bool OverwriteOutput, [Optional, In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
        /// <summary>
        /// OutputGeometryType is an esriGeometryType enumeration passed as its underlying integer
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ExportDataAndTerritories([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IFields ALFieldsToExport, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IWorkspace Workspace, [In, MarshalAs(UnmanagedType.BStr)] string ResultDatabaseName, [In] ESRI.ArcGIS.Geometry.esriGeometryType OutputGeometryType, [In] bool OverwriteOutput, [Optional, In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
        /// <summary>
        /// LevelToExport is a 32-bit int, and LevelFieldsToExport is passed as an IFields interface
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ExportBoundariesAndVariables([In] int LevelToExport, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IFields LevelFieldsToExport, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IWorkspace Workspace, [In, MarshalAs(UnmanagedType.BStr)] string ResultDatabaseName, [In] ESRI.ArcGIS.Geometry.esriGeometryType OutputGeometryType, [In] bool OverwriteOutput, [Optional, In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
        /// <summary>
        /// FIDs is marshaled as a SAFEARRAY of VT_I4, so each element is a 32-bit signed integer.
        /// Tracker carries OptionalAttribute, which lets COM-aware callers omit it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ExportTerritoriesToTradeArea([In] int Level, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] FIDs, [In, MarshalAs(UnmanagedType.BStr)] string TradeAreaName, [In] bool OverwriteOutput, [Optional, In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
        #endregion
    }
}
