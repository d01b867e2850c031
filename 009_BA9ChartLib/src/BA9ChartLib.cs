/*
 * Declares the managed side of a COM chart component. There are two renderer interfaces called
 * through IUnknown vtables, and a dispatch event interface whose members the chart raises by
 * DispId. There is one argument-free delegate per event for .NET handlers, and there are enums
 * whose integer values cross to the COM side. Calls go directly to the COM object, which is why
 * member order and GUIDs must match its definitions.
 */
namespace BA9ChartLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Because the interface is IUnknown-based, calls bind by vtable slot: Start comes right after
    /// the IUnknown methods and set_Center follows it, so reordering or inserting members would
    /// invoke the wrong native method.
    /// </summary>
    [ComImport, Guid("9901AADA-4EF1-49B3-9434-DEB0FAC3B254"), TypeLibType(TypeLibTypeFlags.FNonExtensible), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBAChartRenderer
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Start();
        /// <summary>
        /// SpecialName marks set_Center as a property setter taking two doubles, dX and A_2, rather
        /// than an ordinary method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Center([In] double dX, [In] double A_2);
    }

    /// <summary>
    /// This interface has the same two slots as IBAChartRenderer under a different GUID, so a COM
    /// object can only be cast to it if QueryInterface accepts this GUID.
    /// </summary>
    [ComImport, Guid("FD188847-E687-4E1D-8ED8-9CD771C4013F"), TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IChart4QuadrantRenderer
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Start();
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Center([In] double dX, [In] double A_2);
    }

    /// <summary>
    /// The numeric values, not the declaration order, are what reach COM: Off is 4 and TopLeft is
    /// 2.
    /// </summary>
    public enum LegendPosition
    {
        BottomLeft = 0,
        BottomRight = 1,
        Off = 4,
        TopLeft = 2,
        TopRight = 3
    }

    /// <summary>
    /// Events are dispatched by DispId rather than member order, so each method must keep its ID to
    /// receive the matching event.
    /// </summary>
    [ComImport, Guid("FD6D6F30-1869-45FB-B4D5-1E7F36865915"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IBA9ChartCtrlEvents
    {
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void OnDragBars();
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void OnDragBarsCancel();
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void OnUserSelect();
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void OnUpdateToolTip();
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void OnShowProperty();
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void OnProfileChange();
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void OnMouseLeaveChart();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void OnAxesChanged();
    }

    /// <summary>
    /// Each delegate matches one event member and carries no arguments, so a handler learns only
    /// that the event fired.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IBA9ChartCtrlEvents_OnAxesChangedEventHandler();

    [ComVisible(false)]
    public delegate void _IBA9ChartCtrlEvents_OnDragBarsCancelEventHandler();

    [ComVisible(false)]
    public delegate void _IBA9ChartCtrlEvents_OnDragBarsEventHandler();

    [ComVisible(false)]
    public delegate void _IBA9ChartCtrlEvents_OnMouseLeaveChartEventHandler();

    [ComVisible(false)]
    public delegate void _IBA9ChartCtrlEvents_OnProfileChangeEventHandler();

    [ComVisible(false)]
    public delegate void _IBA9ChartCtrlEvents_OnShowPropertyEventHandler();

    [ComVisible(false)]
    public delegate void _IBA9ChartCtrlEvents_OnUpdateToolTipEventHandler();

    [ComVisible(false)]
    public delegate void _IBA9ChartCtrlEvents_OnUserSelectEventHandler();

    public enum __MIDL___MIDL_itf_BA9Chart_0000_0000_0001
    {
        Chart4Quadrant = 2,
        ProfileCoparisonBarChart = 0,
        TrendLinesChart = 1,
        WindRoseChart = 3
    }

    public enum __MIDL___MIDL_itf_BA9Chart_0000_0000_0002
    {
        BottomLeft = 0,
        BottomRight = 1,
        Off = 4,
        TopLeft = 2,
        TopRight = 3
    }

    /// <summary>
    /// The values are not in declaration order: ToJPG is 1 and ToGIF is 2.
    /// </summary>
    public enum __MIDL___MIDL_itf_BA9Chart_0000_0000_0003
    {
        ToBMP = 0,
        ToGIF = 2,
        ToJPG = 1
    }
}
