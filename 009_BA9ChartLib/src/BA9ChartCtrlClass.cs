/*
 * Binds managed code to the chart control's COM object. Constructing the class makes the runtime
 * create the object from the class Guid. Every property accessor, event accessor and method is
 * extern with InternalCall, so no managed body runs and each call goes straight to the control.
 * Members carry the same DispIds as IBA9ChartCtrl, so a call through the class or through the
 * interface reaches the same control entry. Strings cross as BSTRs and object members as VARIANTs,
 * and out parameters return several values from one call.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BA9ChartLib
{
    /// <summary>
    /// ComImport with FCanCreate lets new BA9ChartCtrlClass() create the control from the Guid
    /// below. ComSourceInterfaces names the outgoing event interface as a null-separated list ended
    /// by a double null. ClassInterface None means no extra class interface is generated, so
    /// callers see only the interfaces listed on the class.
    /// </summary>
    [ComImport]
    [Guid("98317fad-eba9-440a-94c7-7a322a3d7e9a")]
    [ComSourceInterfaces("BA9ChartLib._IBA9ChartCtrlEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BA9ChartCtrlClass : IBA9ChartCtrl, BA9ChartCtrl, _IBA9ChartCtrlEvents_Event
    {
        // Properties
        [DispId(1)]
        public virtual extern bool EnableSelection { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Get-only, so assigning it does not compile; the value is whatever the control reports at
        /// the moment of the call.
        /// </summary>
        [DispId(2)]
        public virtual extern int SelectedCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(3)]
        public virtual extern int ProfilesCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Marshaled as a BSTR in both directions; In on the setter means nothing is marshaled back
        /// to the caller.
        /// </summary>
        [DispId(4)]
        public virtual extern string ChartFile { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(5)]
        public virtual extern string ChartText { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(6)]
        public virtual extern int Profile { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(7)]
        public virtual extern bool ShowID { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// ChartTypes crosses as its underlying int, and C# lets any int be cast to the enum, so a
        /// value outside 0 to 3 still reaches the control unchecked.
        /// </summary>
        [DispId(8)]
        public virtual extern ChartTypes ChartType { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(9)]
        public virtual extern bool AntiAliasing { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Set-only, so code that needs the current legend position must keep its own record of the
        /// last value assigned.
        /// </summary>
        [DispId(19)]
        public virtual extern LegendPosition LegendPosition { [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// UnmanagedType.Struct makes this object a VARIANT, so the getter returns and the setter
        /// accepts whatever the VARIANT holds; the declared type gives no check on its shape.
        /// </summary>
        [DispId(21)]
        public virtual extern object TargetGroupsColors { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Same VARIANT handling as TargetGroupsColors.
        /// </summary>
        [DispId(22)]
        public virtual extern object TrendLinesColors { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(26)]
        public virtual extern object GamePlanCornersColors { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] set; }

        // Events of _IBA9ChartCtrlEvents, wired through _IBA9ChartCtrlEvents_EventProvider
        public virtual extern event _IBA9ChartCtrlEvents_OnUserSelectEventHandler OnUserSelect;
        /// <summary>
        /// Adding or removing a handler on this event, or on any other event here, runs no managed
        /// body, because the runtime forwards it to the implemented event interface. Each event has
        /// its own delegate type, so a handler written for one event cannot be attached to another.
        /// </summary>
        public virtual extern event _IBA9ChartCtrlEvents_OnShowPropertyEventHandler OnShowProperty;
        public virtual extern event _IBA9ChartCtrlEvents_OnUpdateToolTipEventHandler OnUpdateToolTip;
        public virtual extern event _IBA9ChartCtrlEvents_OnDragBarsEventHandler OnDragBars;
        public virtual extern event _IBA9ChartCtrlEvents_OnDragBarsCancelEventHandler OnDragBarsCancel;
        public virtual extern event _IBA9ChartCtrlEvents_OnProfileChangeEventHandler OnProfileChange;
        public virtual extern event _IBA9ChartCtrlEvents_OnMouseLeaveChartEventHandler OnMouseLeaveChart;
        public virtual extern event _IBA9ChartCtrlEvents_OnAxesChangedEventHandler OnAxesChanged;

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern void ResetAxes();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        public virtual extern string SelectedElementID([In] int Index);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern string SelectedElementName([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        public virtual extern int SelectedElementCount([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        public virtual extern double SelectedElementWeight([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        public virtual extern double SelectedElementVolumeInfo([In] int Index);
        /// <summary>
        /// 0x10 is 16. DispIds in this class mix hex and decimal and cover 1 to 48 with each used
        /// once, so the number, not the member name or position, picks the control entry that is
        /// called.
        /// </summary>
        [DispId(0x10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SelectedElementTargetID([In] int Index);
        /// <summary>
        /// 0x17 is 23, which follows TrendLinesColors at 22; 0x18 and 0x19 come next as 24 and 25.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern string SelectedElementTargetGroupName([In] int Index);
        [DispId(0x18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern double SelectedElementPercentComposition([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)]
        public virtual extern double SelectedElementIndex([In] int Index);
        /// <summary>
        /// 0x11 is 17 and 0x12 on the next method is 18, which fills the gap between 16 and
        /// LegendPosition's 19.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        public virtual extern void RefreshChart();
        [DispId(0x12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetVisibilityTrendLines([In] bool inFirst, [In] bool inSecond, [In] bool inThird, [In] bool inFourth);
        /// <summary>
        /// Width and Height go through unchecked. ComAliasName records the type library's alias for
        /// Format, while the call itself carries the enum's int, from 0 for ToBMP to 2 for ToGIF.
        /// </summary>
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ExportChart([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] int Width, [In] int Height, [ComAliasName("BA9ChartLib.ExportFormats"), In] ExportFormats Format);
        /// <summary>
        /// Corners run bottom-left, top-left, top-right, bottom-right, the same order as
        /// GetGamePlanNames and GetGamePlanElementsByCorners, so positional arguments line up
        /// across the three.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1b)]
        public virtual extern void SetGamePlanNames([In, MarshalAs(UnmanagedType.BStr)] string BottomLeft, [In, MarshalAs(UnmanagedType.BStr)] string TopLeft, [MarshalAs(UnmanagedType.BStr), In] string TopRight, [MarshalAs(UnmanagedType.BStr), In] string BottomRight);
        /// <summary>
        /// Each out parameter becomes a by-reference argument of the dispatch call and receives a
        /// BSTR converted to a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1c)]
        public virtual extern void GetGamePlanNames([MarshalAs(UnmanagedType.BStr)] out string BottomLeft, [MarshalAs(UnmanagedType.BStr)] out string TopLeft, [MarshalAs(UnmanagedType.BStr)] out string TopRight, [MarshalAs(UnmanagedType.BStr)] out string BottomRight);
        [DispId(0x1d)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ResetSort();
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SortBarsByIndex([In] bool Ascending);
        [DispId(0x1f)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SortBarsByPercentComposition([In] bool Ascending);
        [DispId(0x20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SortBarsByGroupID([In] bool Ascending);
        [DispId(0x21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SortBarsByID([In] bool Ascending);
        /// <summary>
        /// arrIDs travels as a VARIANT; this signature fixes neither the element type nor the
        /// length of what is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x22)]
        public virtual extern void SetSelectionByID([In, MarshalAs(UnmanagedType.Struct)] object arrIDs);
        /// <summary>
        /// The result is a VARIANT handed back as object, so callers must test its runtime type
        /// before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetAllClusterIDs();
        [DispId(0x24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetGamePlanElementsByCorners([MarshalAs(UnmanagedType.Struct)] out object leftBottomCorner, [MarshalAs(UnmanagedType.Struct)] out object leftTopCorner, [MarshalAs(UnmanagedType.Struct)] out object rightTopCorner, [MarshalAs(UnmanagedType.Struct)] out object rightBottomCorner);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x25)]
        public virtual extern void SetTrendLineWidth([In] int Width);
        /// <summary>
        /// Takes the same three values in the same order as GetAxesPositions fills them, so values
        /// read there can be passed back here unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x26)]
        public virtual extern void SetAxesPositions([In] double IndexRelative, [In] double IndexCenter, [In] double PrcCenter);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27)]
        public virtual extern void GetAxesPositions(out double IndexRelative, out double IndexCenter, out double PrcCenter);
        /// <summary>
        /// 40 in decimal is 0x28, between GetAxesPositions at 0x27 and GetStrongSelected at 0x29.
        /// </summary>
        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AddAllSelectedToStrong();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x29)]
        public virtual extern void GetStrongSelected([MarshalAs(UnmanagedType.Struct)] out object arrIDs);
        /// <summary>
        /// A single turnON flag applies to every ID in arrIDs; there is no per-ID flag.
        /// </summary>
        [DispId(0x2a)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetStrongSelection([MarshalAs(UnmanagedType.Struct), In] object arrIDs, [In] bool turnON);
        /// <summary>
        /// Answers through an out bool rather than a return value, unlike IsTrendLineVisibile, so
        /// the caller needs a variable to receive it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2b)]
        public virtual extern void IsTrendLinePossibleShow([In] int profileIndex, out bool posShow);
        /// <summary>
        /// Ten values come back from one call. Dispatch passes arguments by position, so their
        /// order here must match the control's exactly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2c)]
        public virtual extern void ToolTipBarValues([MarshalAs(UnmanagedType.BStr)] out string ID, [MarshalAs(UnmanagedType.BStr)] out string Name, out int Count, out double Weight, out double VolumeInfo, out int TargetID, [MarshalAs(UnmanagedType.BStr)] out string TargetGroupName, out double PercentComposition, out double Index, out double PercentPenetration);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2d)]
        public virtual extern void GetUsingProfiles(out bool Use1, out bool Use2, out bool Use3, out bool Use4);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2e)]
        public virtual extern bool IsTrendLineVisibile([In] int Index);
        /// <summary>
        /// Same arguments as ExportChart plus LineWidth, which is passed unchecked like Width and
        /// Height.
        /// </summary>
        [DispId(0x2f)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ExportChartWithLineWidth([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] int Width, [In] int Height, [ComAliasName("BA9ChartLib.ExportFormats"), In] ExportFormats Format, [In] int LineWidth);
        /// <summary>
        /// 0x30 is 48, the highest DispId in use.
        /// </summary>
        [DispId(0x30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetProfileNames([In, MarshalAs(UnmanagedType.BStr)] string name1, [In, MarshalAs(UnmanagedType.BStr)] string name2, [In, MarshalAs(UnmanagedType.BStr)] string name3, [In, MarshalAs(UnmanagedType.BStr)] string name4);
    }
}
