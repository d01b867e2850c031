/*
 * Finds or creates the service layers that belong to a territory layer, selected by an
 * ETDServiceLayerTypes value. The hidden and restricted flags keep the interface away from
 * browsers and macro clients.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
namespace Interop.TerritoryDesign
{
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3E37E4D8-D928-45A9-A691-55AC94CADFAE")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FRestricted)]
    public interface ITDLayerInfo2
    {
        /// <summary>
        /// FindServiceLayer returns a plain IUnknown as object, so callers must cast it to the
        /// interface they need. CreateServiceLayer, by contrast, returns an ILayer directly.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        object FindServiceLayer([In] ETDServiceLayerTypes ServiceLayerType);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        ILayer CreateServiceLayer([In] ETDServiceLayerTypes ServiceLayerType);
    }
}
