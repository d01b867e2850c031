/*
 * Reads a territory layer summary as a tree of properties addressed by XPath strings. A caller
 * reads PropertiesNumber, asks GetPropertyPath for each index's XPath and Node flag, then passes
 * that XPath either to GetProperty for a name and formatted value or to GetNodePropertyDetails for
 * a nested details object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
namespace Interop.TerritoryDesign
{
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("BEE0DDED-4BB0-403B-8C73-0D51BC575DBA")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDLayerSummaryDetails
    {
        [DispId(0x60020000)]
        int PropertiesNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetPropertyPath([In] int PropertyIndex, [MarshalAs(UnmanagedType.BStr)] out string XPath, out bool Node);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetProperty([In, MarshalAs(UnmanagedType.BStr)] string XPath, [MarshalAs(UnmanagedType.BStr)] out string PropertyName, [MarshalAs(UnmanagedType.BStr)] out string FormattedValue);

        /// <summary>
        /// Because this returns the same interface, the nested object is read with the same count,
        /// path and property calls, which makes a full walk of the summary recursive.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITDLayerSummaryDetails GetNodePropertyDetails([In, MarshalAs(UnmanagedType.BStr)] string XPath);
    }
}
