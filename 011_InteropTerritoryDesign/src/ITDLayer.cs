/*
 * Declares the main COM interface of a territory layer: setting its working extent and selection
 * mode, reaching the variable importer, saving, marking it dirty, copying, updating with index
 * options, and reading level properties. Long-running calls take an optional ITrackCancel. Members
 * map to vtable slots by declaration order, so inserting or reordering a member breaks every call
 * after it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
namespace Interop.TerritoryDesign
{
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [Guid("802DFBD3-BC7F-4E7A-88D9-383C1807EAE7")]
    public interface ITDLayer
    {
        /// <summary>
        /// An omitted Relation defaults to esriTDContainCentroid through DefaultParameterValue,
        /// while an omitted Extent or Tracker passes null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetExtent([In, Optional, MarshalAs(UnmanagedType.Interface)] IPolygon Extent, [In, Optional, DefaultParameterValue(ETDExtentRelationshipTypes.esriTDContainCentroid)] ETDExtentRelationshipTypes Relation, [In, Optional, MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetSelectionMode([In] bool SelectionModeOn, [In, Optional, MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

        /// <summary>
        /// The importer comes back through an out parameter rather than a return value, and the
        /// marshaler wraps the returned pointer in a runtime callable wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ImportVariables([MarshalAs(UnmanagedType.Interface)] out ITDImportVariables TDImportVariables);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Save();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetDirty(bool Dirty);

        /// <summary>
        /// The copy is handed back as a new ITDLayer wrapper. It is placed according to NewName and
        /// NewLocation, both marshaled as BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITDLayer Copy([In, MarshalAs(UnmanagedType.BStr)] string NewName, [In, MarshalAs(UnmanagedType.BStr)] string NewLocation);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Update([In, MarshalAs(UnmanagedType.Interface)] ITDTerritoryIndexOptions IndexOptions, [In, MarshalAs(UnmanagedType.Interface), Optional] ITrackCancel Tracker);

        /// <summary>The levels of the territory layer: their names, fields and layers.</summary>
        ITDLevelProperties TDLevelProperties { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
    }
}
