/*
 * Exposes hidden maintenance operations on a territory layer: preparing for save, rebuilding
 * feature geometries, validating, importing another territory layer, and backing up, restoring or
 * discarding territory centers for one level. FHidden keeps the interface out of object browsers,
 * but it can still be called.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
namespace Interop.TerritoryDesign
{
    [ComImport()]
    [Guid("92A6E551-831C-4ECE-AD98-E3497305230F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
    public interface ITDInternal
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void PrepareForSave();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void UpdateFeatureGeometries();

        /// <summary>
        /// RestoreTerritoryCenters and RemoveTerritoryCentersBackup take a level and a BackupName
        /// string, the same pair this call's nLevel and returned string supply.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        string BackupTerritoryCenters([In] int nLevel);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RestoreTerritoryCenters([In] int nLevel, [In, MarshalAs(UnmanagedType.BStr)] string BackupName);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RemoveTerritoryCentersBackup([In] int nLevel, [In, MarshalAs(UnmanagedType.BStr)] string BackupName);

        /// <summary>
        /// IsValid returns nothing. Because PreserveSig is not set, a failing HRESULT from the
        /// object reaches the caller as a COMException, and that exception is the only way a
        /// negative result can show here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void IsValid();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ImportTDlayer([In, MarshalAs(UnmanagedType.Interface)] ITDLayer SourceTDLayer, [In, Optional, MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
    }
}
