/*
 * Manages the summarized fields of one territory level. It reads the ID and name fields, lists
 * fields by index, and adds, finds or removes a field defined by a source field name and a
 * summarization, and it also reads per-field statistics. A companion delegate describes the
 * field-added event, which carries the same name-and-summarization pair.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
namespace Interop.TerritoryDesign
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("9725FF1B-024C-4D91-82DD-71836769C4D3")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [ComImport]
    public interface ITDLevelFields
    {
        [DispId(1610678272)]
        int FieldsCount
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(1610678273)]
        string TerritoryIDField
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1610678274)]
        string TerritoryNameField
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// IndexerName makes other .NET languages see this as FieldName, while C# callers write
        /// fields[i]. The index is an int, like the FieldIndex taken by GetFieldInfo, RemoveField
        /// and Statistics.
        /// </summary>
        [IndexerName("FieldName")]
        [DispId(1610678275)]
        string this[[In] int FieldIndex]
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// AddField and FindField identify a field by the pair of ALFieldName and summarization
        /// rather than by name alone, and both return an int, the same type as the FieldIndex the
        /// other members take.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int AddField([In, MarshalAs(UnmanagedType.BStr)] string ALFieldName, [In] ETDSummarizations Summarization);

        /// <summary>
        /// One call splits a field into its level field name, its base-level field name, its source
        /// name and its summarization, all returned as out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetFieldInfo([In] int FieldIndex, [MarshalAs(UnmanagedType.BStr)] out string LevelFieldName, [MarshalAs(UnmanagedType.BStr)] out string BaseLevelFieldName, [MarshalAs(UnmanagedType.BStr)] out string ALFieldName, out ETDSummarizations Summarization);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int FindField([In, MarshalAs(UnmanagedType.BStr)] string ALFieldName, [In] ETDSummarizations Summarization);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RemoveField([In] int FieldIndex);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IStatisticsResults Statistics([In] int FieldIndex);
    }

    /// <summary>
    /// ComVisible(false) keeps this delegate out of the exported type library. Its parameters carry
    /// the layer, the level, and the ALFieldName and summarization pair that AddField takes.
    /// </summary>
    [ComVisible(false)]
    public delegate void ITDLevelFieldsEvents_FieldAddedEventHandler(
        [In][MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension,
        [In] int Level,
        [In][MarshalAs(UnmanagedType.BStr)] string ALFieldName,
        [In] ETDSummarizations Summarization);
}
