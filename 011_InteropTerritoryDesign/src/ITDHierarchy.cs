/*
 * Declares the COM interface through which .NET code reads a territory hierarchy: a territory
 * count, an index-based accessor and a lookup by territory ID, each handing back ITDTerritory
 * wrappers. Calls go through the IUnknown vtable by slot position, so the members must stay in
 * this order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Interop.TerritoryDesign
{
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3A8C9E07-8FE2-4D42-BE98-C8B9FF0E4FC9")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDHierarchy
    {
        [DispId(0x60020000)]
        int TerritoriesCount
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// IndexerName only sets the property name other .NET languages see (Territory); C# callers
        /// still write hierarchy[i], and the COM slot is fixed by position, not by this name.
        /// </summary>
        [IndexerName("Territory")]
        [DispId(0x60020001)]
        ITDTerritory this[[In] int Index] { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        ITDTerritory FindTerritory([In] int TerritoryID);
    }
}
