/*
 * Produces an ITDLayerSummaryDetails from one of two sources: a live ITDLayer or a datasource path
 * passed as a BSTR. Both routes yield the same details interface, so the code that reads the
 * summary does not depend on which route was used.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Interop.TerritoryDesign
{
    [ComImport()]
    [Guid("2A0B0B68-5987-48AC-9F92-9E625F243395")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDLayerSummary
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        ITDLayerSummaryDetails GetFromLayer([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        ITDLayerSummaryDetails GetFromTDDatasource([In, MarshalAs(UnmanagedType.BStr)] string TDDatasourcePath);
    }
}
