/*
 * Declares an IUnknown-based COM interface extending ITDFieldDescriptor with a read-write field
 * name and an ETDSummarizations setting.
 */
namespace Interop.TerritoryDesign
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface ITDFieldDescriptor2
    /// </summary>
    [Guid("27ED2BAB-C9BF-4728-9B47-3651AD707514"), ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDFieldDescriptor2 : ITDFieldDescriptor
    {
        #region Properties
        /// <summary>
        /// In .NET COM import, the base interface adds no slots to this vtable. The get/set pairs
        /// declared here, in this order, make up the slot list after IUnknown. The name is
        /// marshaled as a BSTR both ways.
        /// </summary>
        [DispId(1610678272)]
        string FieldName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// The ETDSummarizations value passes as its underlying integer. DispId values are not used
        /// when calling through an IUnknown-based vtable.
        /// </summary>
        [DispId(1610678274)]
        ETDSummarizations Summarization { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
        #endregion
    }
}
