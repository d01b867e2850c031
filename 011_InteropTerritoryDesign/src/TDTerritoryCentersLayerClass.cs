/*
 * Declares COM interop types that let managed code create and call a native territory-centers
 * layer and a restricted-areas container interface. Each member is an extern call the runtime
 * forwards to the COM object, so no logic runs in managed code.
 */
namespace Interop.TerritoryDesign
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceIsIUnknown means calls bind through the vtable, so member order must match the
    /// native interface.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation), Guid("31A8213B-6B4E-4CD9-A462-E473A947E29E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDRestrictedAreasContainerLayer
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetupDefaultProperties();
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FRestricted), Guid("4BF2EB88-C01A-40A3-9FED-C097F9B90B93"), ClassInterface(ClassInterfaceType.None)]
    public class TDTerritoryCentersLayerClass : TDTerritoryCentersLayer, ITDTerritoryCentersLayer, ESRI.ArcGIS.esriSystem.IPersistStream
    {
        /// <summary>
        /// These members follow the COM IPersistStream contract, letting the layer be saved to and
        /// restored from a stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out Guid pClassID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Load([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IStream pstm);
        /// <summary>
        /// A nonzero fClearDirty asks the object to reset its dirty state after saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Save([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IStream pstm, [In] int fClearDirty);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
    }
}
