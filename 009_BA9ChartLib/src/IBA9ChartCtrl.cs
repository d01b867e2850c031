/*
 * Declares the chart control's dispatch interface. It covers chart source and display options,
 * queries on selected elements, sorting, export, trend lines, axes and game-plan corners.
 * BA9ChartCtrlClass implements it with matching DispIds, so a call through either one reaches the
 * same control member. Strings travel as BSTRs and object members as VARIANTs. No parameter gets a
 * managed check, so any range is whatever the control enforces.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BA9ChartLib
{
    /// <summary>
    /// The control's interface is dual, but the vtable slots of its properties are not known, so
    /// it is bound through IDispatch: every member is called by its DispId, and the declaration
    /// order does not matter.
    /// </summary>
    [Guid("5935d307-8ea7-4157-a7c6-4c7e4b01e46c"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
    public interface IBA9ChartCtrl
    {
        /// <summary>
        /// FNonExtensible in the attributes means the control adds no members at run time, so the
        /// DispIds declared here, 1 to 48 with each used once, are the full set.
        /// </summary>
        [DispId(1)]
        bool EnableSelection { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(2)]
        int SelectedCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(3)]
        int ProfilesCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The getter converts the control's BSTR to a managed string, and the In setter sends the
        /// string one way only.
        /// </summary>
        [DispId(4)]
        string ChartFile { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(5)]
        string ChartText { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(6)]
        int Profile { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(7)]
        bool ShowID { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Typed as ChartTypes, but the dispatch call carries an int, so for example (ChartTypes)7
        /// compiles and is sent unchanged.
        /// </summary>
        [DispId(8)]
        ChartTypes ChartType { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(9)]
        bool AntiAliasing { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Set-only, so the current value cannot be read back through this interface.
        /// </summary>
        [DispId(19)]
        LegendPosition LegendPosition { [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Struct means VARIANT, so the object may hold an array or a scalar and the declared type
        /// enforces neither. TrendLinesColors and GamePlanCornersColors below work the same way.
        /// </summary>
        [DispId(21)]
        object TargetGroupsColors { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(22)]
        object TrendLinesColors { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(26)]
        object GamePlanCornersColors { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void ResetAxes();
        /// <summary>
        /// Each SelectedElement method takes an Index and returns one field, so reading several
        /// fields of one element costs one dispatch call per field. ToolTipBarValues, by contrast,
        /// returns ten values at once.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        string SelectedElementID([In] int Index);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        string SelectedElementName([In] int Index);
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        int SelectedElementCount([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        double SelectedElementWeight([In] int Index);
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        double SelectedElementVolumeInfo([In] int Index);
        /// <summary>
        /// 0x10 is decimal 16, following SelectedElementVolumeInfo at 15.
        /// </summary>
        [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall)]
        int SelectedElementTargetID([In] int Index);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        string SelectedElementTargetGroupName([In] int Index);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        double SelectedElementPercentComposition([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)]
        double SelectedElementIndex([In] int Index);
        [DispId(0x11), MethodImpl(MethodImplOptions.InternalCall)]
        void RefreshChart();
        /// <summary>
        /// Sets all four trend lines in one call, while IsTrendLineVisibile reads back one of them
        /// by Index.
        /// </summary>
        [DispId(0x12), MethodImpl(MethodImplOptions.InternalCall)]
        void SetVisibilityTrendLines([In] bool inFirst, [In] bool inSecond, [In] bool inThird, [In] bool inFourth);
        /// <summary>
        /// Format crosses as its int value; an int cast to ExportFormats outside 0 to 2 is sent
        /// without complaint.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
        void ExportChart([MarshalAs(UnmanagedType.BStr), In] string FileName, [In] int Width, [In] int Height, [In, ComAliasName("BA9ChartLib.ExportFormats")] ExportFormats Format);
        /// <summary>
        /// Corner order is bottom-left, top-left, top-right, bottom-right, matching
        /// GetGamePlanNames so the outputs of one can feed the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1b)]
        void SetGamePlanNames([MarshalAs(UnmanagedType.BStr), In] string BottomLeft, [MarshalAs(UnmanagedType.BStr), In] string TopLeft, [MarshalAs(UnmanagedType.BStr), In] string TopRight, [In, MarshalAs(UnmanagedType.BStr)] string BottomRight);
        [DispId(0x1c), MethodImpl(MethodImplOptions.InternalCall)]
        void GetGamePlanNames([MarshalAs(UnmanagedType.BStr)] out string BottomLeft, [MarshalAs(UnmanagedType.BStr)] out string TopLeft, [MarshalAs(UnmanagedType.BStr)] out string TopRight, [MarshalAs(UnmanagedType.BStr)] out string BottomRight);
        [DispId(0x1d), MethodImpl(MethodImplOptions.InternalCall)]
        void ResetSort();
        /// <summary>
        /// 30 is written in decimal here while its neighbours use hex: 0x1d is 29 and 0x1f is 31.
        /// </summary>
        [
            DispId(30),
            MethodImpl(MethodImplOptions.InternalCall)
        ]
        void SortBarsByIndex([In] bool Ascending);
        [DispId(0x1f), MethodImpl(MethodImplOptions.InternalCall)]
        void SortBarsByPercentComposition([In] bool Ascending);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x20)]
        void SortBarsByGroupID([In] bool Ascending);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x21)]
        void SortBarsByID([In] bool Ascending);
        /// <summary>
        /// arrIDs is a VARIANT, so the compiler accepts any object here; its contents are checked
        /// only by the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x22)]
        void SetSelectionByID([MarshalAs(UnmanagedType.Struct), In] object arrIDs);
        [return: MarshalAs(UnmanagedType.Struct)]
        [
            DispId(0x23),
            MethodImpl(MethodImplOptions.InternalCall)
        ]
        object GetAllClusterIDs();
        /// <summary>
        /// Four VARIANT outs in the order left-bottom, left-top, right-top, right-bottom. This is
        /// the same corner order as SetGamePlanNames, even though these names put the side first.
        /// </summary>
        [
            MethodImpl(MethodImplOptions.InternalCall),
            DispId(0x24)
        ]
        void GetGamePlanElementsByCorners([MarshalAs(UnmanagedType.Struct)] out object leftBottomCorner, [MarshalAs(UnmanagedType.Struct)] out object leftTopCorner, [MarshalAs(UnmanagedType.Struct)] out object rightTopCorner, [MarshalAs(UnmanagedType.Struct)] out object rightBottomCorner);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x25)]
        void SetTrendLineWidth([In] int Width);
        /// <summary>
        /// Three doubles in the same order GetAxesPositions returns them.
        /// </summary>
        [DispId(0x26), MethodImpl(MethodImplOptions.InternalCall)]
        void SetAxesPositions([In] double IndexRelative, [In] double IndexCenter, [In] double PrcCenter);
        [DispId(0x27), MethodImpl(MethodImplOptions.InternalCall)]
        void GetAxesPositions(out double IndexRelative, out double IndexCenter, out double PrcCenter);
        /// <summary>
        /// 40 in decimal equals 0x28, between GetAxesPositions at 0x27 and GetStrongSelected at
        /// 0x29.
        /// </summary>
        [DispId(40), MethodImpl(MethodImplOptions.InternalCall)]
        void AddAllSelectedToStrong();
        [DispId(0x29), MethodImpl(MethodImplOptions.InternalCall)]
        void GetStrongSelected([MarshalAs(UnmanagedType.Struct)] out object arrIDs);
        /// <summary>
        /// One turnON flag covers the whole arrIDs VARIANT, so switching some IDs on and others off
        /// takes two calls.
        /// </summary>
        [
            DispId(0x2a),
            MethodImpl(MethodImplOptions.InternalCall)
        ]
        void SetStrongSelection([MarshalAs(UnmanagedType.Struct), In] object arrIDs, [In] bool turnON);
        /// <summary>
        /// The answer comes through posShow rather than a return value.
        /// </summary>
        [
            MethodImpl(MethodImplOptions.InternalCall),
            DispId(0x2b)
        ]
        void IsTrendLinePossibleShow([In] int profileIndex, out bool posShow);
        /// <summary>
        /// All ten outs are filled in one dispatch call, and arguments are matched by position, so
        /// reordering them here would misassign values.
        /// </summary>
        [
            MethodImpl(MethodImplOptions.InternalCall),
            DispId(0x2c)
        ]
        void ToolTipBarValues([MarshalAs(UnmanagedType.BStr)] out string ID, [MarshalAs(UnmanagedType.BStr)] out string Name, out int Count, out double Weight, out double VolumeInfo, out int TargetID, [MarshalAs(UnmanagedType.BStr)] out string TargetGroupName, out double PercentComposition, out double Index, out double PercentPenetration);
        /// <summary>
        /// Four flags come back in one call, one per profile position 1 to 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2d)]
        void GetUsingProfiles(out bool Use1, out bool Use2, out bool Use3, out bool Use4);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2e)]
        bool IsTrendLineVisibile([In] int Index);
        [DispId(0x2f), MethodImpl(MethodImplOptions.InternalCall)]
        void ExportChartWithLineWidth([MarshalAs(UnmanagedType.BStr), In] string FileName, [In] int Width, [In] int Height, [In, ComAliasName("BA9ChartLib.ExportFormats")] ExportFormats Format, [In] int LineWidth);
        /// <summary>
        /// 0x30 is 48, the highest DispId in the interface.
        /// </summary>
        [DispId(0x30), MethodImpl(MethodImplOptions.InternalCall)]
        void SetProfileNames([MarshalAs(UnmanagedType.BStr), In] string name1, [MarshalAs(UnmanagedType.BStr), In] string name2, [In, MarshalAs(UnmanagedType.BStr)] string name3, [MarshalAs(UnmanagedType.BStr), In] string name4);
    }
}
