/*
 * Declares the COM source interface through which a layer extension reports level fields being
 * added or removed, plus the managed delegate that carries the FieldRemoved callback to .NET
 * handlers of the matching event.
 */
namespace Interop.TerritoryDesign
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Source interface of the level field notifications, in the shape its sink implements; the IID
    /// is the one its event provider looks up.
    /// </summary>
    [ComImport, Guid("9155D0F6-0C49-4520-9F62-4C0CE4144362"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDLevelFieldsEvents
    {
        /// <summary>
        /// The sink receives the layer, the level index, the alignment-layer field name and its
        /// summarization.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FieldAdded([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level, [In, MarshalAs(UnmanagedType.BStr)] string ALFieldName, [In] ETDSummarizations Summarization);

        /// <summary>
        /// Removal reports both field name and alias, unlike FieldAdded's single name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FieldRemoved([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level, [In, MarshalAs(UnmanagedType.BStr)] string FieldName, [In, MarshalAs(UnmanagedType.BStr)] string FieldAlias, [In] ETDSummarizations Summarization);
    }

    /// <summary>
    /// Parameters mirror FieldRemoved exactly so callbacks forward unchanged; ComVisible(false)
    /// keeps this delegate out of COM export.
    /// </summary>
    [ComVisible(false)]
    public delegate void ITDLevelFieldsEvents_FieldRemovedEventHandler([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level, [In, MarshalAs(UnmanagedType.BStr)] string FieldName, [In, MarshalAs(UnmanagedType.BStr)] string FieldAlias, [In] ETDSummarizations Summarization);
}
