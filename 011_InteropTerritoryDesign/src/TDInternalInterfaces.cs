/*
 * Declares managed bindings for COM types of an ArcGIS-based territory design library. The three
 * interfaces are bound by IID and called through their vtables, and each exposes RawPointer, which
 * returns a VARIANT as a managed object; the first also returns SAFEARRAYs of 32-bit integers as
 * int[]. The two classes are bound by CLSID, so constructing one creates the COM object. Their
 * extern members pass each call to the matching member of an interface the object implements. Both
 * classes also follow the IPersistStream contract, in which GetClassID and Save write an object's
 * state and Load restores it.
 */
namespace Interop.TerritoryDesign
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ITDTerritoryInternal - Territory Design internal interface
    /// </summary>
    [ComImport()]
    [Guid("19A90210-8BFB-4B93-AEF5-E94E21B51778")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted | System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)))]
    public interface ITDTerritoryInternal
    {
        /// <summary>
        /// The interface derives from IUnknown, so calls bind by vtable slot in declaration order
        /// and the DispId values play no part in that binding. Reordering, inserting or removing
        /// members would send calls to the wrong slot. Every later method marks its ITrackCancel
        /// argument optional.
        /// </summary>
        [DispId(0x60010000)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object RawPointer { get; }

        /// <param name="IgnoreSolver">IgnoreSolver</param>
        /// <param name="Tracker">[in, optional] Tracker</param>
        [DispId(0x1)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
        int[] GetCenterAllowedArea([In] bool IgnoreSolver, [Optional, MarshalAs(UnmanagedType.Interface), In()] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

        /// <param name="IgnoreSolver">IgnoreSolver</param>
        /// <param name="Tracker">[optional][in] Tracker</param>
        [DispId(0x2)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
        int[] GetCenterMinDistanceAllowedArea([In] bool IgnoreSolver, [Optional] [MarshalAs(UnmanagedType.Interface)] [In] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

        /// <param name="IgnoreSolver">IgnoreSolver</param>
        /// <param name="Tracker">[optional][in] Tracker</param>
        [DispId(0x3)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
        int[] GetMinDistanceAllowedArea([In] bool IgnoreSolver, [Optional] [MarshalAs(UnmanagedType.Interface)] [In] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

        /// <param name="IgnoreSolver">IgnoreSolver</param>
        /// <param name="Tracker">[optional][in] Tracker</param>
        [DispId(0x4)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
        int[] GetMaxDistanceAllowedArea([In] bool IgnoreSolver, [Optional] [MarshalAs(UnmanagedType.Interface)] [In] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

        /// <param name="Tracker">[optional][in] Tracker</param>
        [DispId(0x5)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
        int[] GetMaxDistanceViolation([Optional] [MarshalAs(UnmanagedType.Interface)] [In] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

        /// <param name="Tolerance">[in] Tolerance</param>
        /// <param name="Tracker">[optional][in] Tracker</param>
        [DispId(0x6)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
        int[] GetMinDistanceViolation([In] double Tolerance, [Optional] [MarshalAs(UnmanagedType.Interface)] [In] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
    }

    /// <summary>
    /// ITDUniqueFLayerInternal - Territory Design internal interface
    /// </summary>
    [ComImport()]
    [Guid("32587558-9988-4862-BC1C-E7FB04208F6F")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted | System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)))]
    public interface ITDUniqueFLayerInternal
    {
        /// <summary>
        /// RawPointer is this interface's only slot after IUnknown, so declaring any member ahead
        /// of it would shift the call to a different native method.
        /// </summary>
        [DispId(0x60010000)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object RawPointer { get; }
    }

    /// <summary>
    /// ITDUniqueLayerExtInternal - Territory Design internal interface
    /// </summary>
    [ComImport()]
    [Guid("1E80B02C-0407-49B3-A215-AA1F928528B3")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted | System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)))]
    public interface ITDUniqueLayerExtInternal
    {
        /// <summary>
        /// Same single-slot layout as the interface above; the VARIANT result is unwrapped into a
        /// boxed managed object.
        /// </summary>
        [DispId(0x60010000)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object RawPointer { get; }
    }

    /// <summary>
    /// TDAlignmentLayerContainerLayerClass - Territory Design AlignmentLayerContainer layer (internal) object
    /// </summary>
    [ComImport()]
    [Guid("730C4638-8371-489B-8FA8-716F4FF666DC")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)))]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class TDAlignmentLayerContainerLayerClass : TDAlignmentLayerContainerLayer, ITDUniqueObject, ITDOldUniqueLayerInternal, ESRI.ArcGIS.esriSystem.IPersistStream
    {
        /// <summary>
        /// The ITDLayer argument and the ILayer result both cross as COM interface pointers, and a
        /// failing HRESULT is raised as a .NET exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ESRI.ArcGIS.Carto.ILayer ConvertToContainerLayer([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayer);
        /// <summary>
        /// Writes the CLSID of this object's class, which whoever reads the stream needs in order
        /// to create the right object before calling Load.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out System.Guid pClassID);
        /// <summary>
        /// Declared with no return value, so a failing HRESULT arrives as an exception and no
        /// success code is handed back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();
        /// <summary>
        /// Restores state from the stream's current position; under IPersistStream the bytes must
        /// have been written by Save on an object of the same class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Load([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IStream pstm);
        /// <summary>
        /// Writes state to the stream; a nonzero fClearDirty resets the dirty state after writing,
        /// while zero leaves it unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Save([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IStream pstm, [In()] int fClearDirty);
        /// <summary>
        /// Reports, as an unsigned 64-bit value, an upper bound in bytes on what Save would write,
        /// so a caller can size the stream first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
    }

    /// <summary>
    /// TDBADataCollectionNameClass - Territory Design data collection name object
    /// </summary>
    [ComImport()]
    [Guid("D51F7FE4-14B2-4EE6-99BA-2A8969AC489A")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)))]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class TDBADataCollectionNameClass : TDBADataCollectionName, ITDBADataCollectionName, ESRI.ArcGIS.esriSystem.IName, ESRI.ArcGIS.esriSystem.IPersistStream
    {
        /// <summary>
        /// The name's text form is exchanged as a BSTR in both directions.
        /// </summary>
        public virtual extern string NameString
        {
            // A null BSTR from the object comes back as a null string.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The [In] marking means the string flows only to the object and is not marshaled back
            // after the call.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()] [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Under the ArcObjects IName pattern, this resolves the name to the object it refers to.
        /// The result arrives as a bare IUnknown reference, and casting it to a specific interface
        /// performs a QueryInterface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object Open();
        /// <summary>
        /// Supplies the CLSID stored with the name so a stream reader can recreate a name object of
        /// this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out System.Guid pClassID);
        /// <summary>
        /// As on the layer class, only a failing HRESULT reaches the caller, as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();
        /// <summary>
        /// Restores the name's state from bytes written by Save on this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Load([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IStream pstm);
        /// <summary>
        /// A nonzero fClearDirty clears the dirty state once the name has been written.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Save([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IStream pstm, [In()] int fClearDirty);
        /// <summary>
        /// Returns the largest number of bytes Save could write for this name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
    }
}
