/*
 * Declares an IUnknown-based COM interface for an indexed collection of ITDFieldDescriptor
 * objects, with get, add, remove-by-index and clear operations. Its members are called through
 * vtable slots in declaration order.
 */
namespace Interop.TerritoryDesign
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface ITDFieldDescriptors
    /// </summary>
    [Guid("289B83C0-0F72-4B63-A410-4598DD2CD1C9"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDFieldDescriptors
    {
        #region Methods
        /// <summary>
        /// Returns an interface pointer, wrapped as ITDFieldDescriptor. A failing HRESULT surfaces
        /// as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITDFieldDescriptor Get([In] int Index);
        /// <summary>
        /// The parameter is typed as the base ITDFieldDescriptor, so an object implementing
        /// ITDFieldDescriptor2 can be passed as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] ITDFieldDescriptor FieldDescriptor);
        /// <summary>
        /// Index is passed unchanged as a 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Remove([In] int Index);
        /// <summary>
        /// Takes no arguments, and a failure is raised as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveAll();
        #endregion
    }
}
