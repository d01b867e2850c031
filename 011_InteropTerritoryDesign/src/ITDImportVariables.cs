/*
 * Declares the COM interface that attaches external variables to a territory layer, either by
 * joining a table on attribute fields or by spatial intersection with features. Both import calls
 * return ITDResultFields. Afterwards the imported names can be listed, inspected for how they were
 * brought in, removed one at a time, or refreshed together. Long-running calls accept an optional
 * ITrackCancel, and omitting it passes null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
namespace Interop.TerritoryDesign
{
    [ComImport()]
    [Guid("16D39070-5F9C-4297-80A1-0BDFEE74EB30")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDImportVariables
    {
        /// <summary>
        /// Source crosses as a bare IUnknown, so any COM object can be passed and the native side
        /// decides what it accepts. Rows are matched on TableJoinField against TerritoryJoinField,
        /// and only the descriptors in TableFieldsToImport are brought in.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        ITDResultFields ImportByAttributeIntersection([In, MarshalAs(UnmanagedType.IUnknown)] object Source, [In, MarshalAs(UnmanagedType.BStr)] string TableJoinField, [In, MarshalAs(UnmanagedType.BStr)] string TerritoryJoinField, [In, MarshalAs(UnmanagedType.Interface)] ITDFieldDescriptors TableFieldsToImport, [In, Optional, MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        ITDResultFields ImportBySpatialIntersection([In, MarshalAs(UnmanagedType.IUnknown)] object Source, [In, MarshalAs(UnmanagedType.Interface)] ITDFieldDescriptors FeatureClassFieldsToImport, [In, Optional, MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

        [DispId(0x60020002)]
        string[] ImportedVariables
        {
            // Each read converts the returned SAFEARRAY of BSTR into a new string[], so holding
            // the array does not track later imports or removals.
            [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// All five results come back as out parameters and mirror the arguments of
        /// ImportByAttributeIntersection. PreserveSig is not set, so a failing HRESULT reaches the
        /// caller as an exception rather than as a return code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetImportedVariableInfo([In, MarshalAs(UnmanagedType.BStr)] string ALFieldName, out ETDVariableImportMethods VariableImportMethod, [MarshalAs(UnmanagedType.Interface)] out IName SourceTable, [MarshalAs(UnmanagedType.BStr)] out string TableJoinField, [MarshalAs(UnmanagedType.BStr)] out string TerritoryJoinField, [MarshalAs(UnmanagedType.Interface)] out ITDFieldDescriptor TableFieldToImport);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RemoveVariable([In, MarshalAs(UnmanagedType.BStr)] string ALFieldName);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RefreshVariables([In, Optional, MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
    }
}
