using System.Runtime.InteropServices;

namespace BA9ChartLib
{
    /// <summary>
    /// The .NET events of the control's _IBA9ChartCtrlEvents source. Subscribing through this
    /// interface on a control object makes the runtime create a _IBA9ChartCtrlEvents_EventProvider,
    /// which advises one sink per handler on the control's connection point.
    /// </summary>
    [ComEventInterface(typeof(_IBA9ChartCtrlEvents), typeof(_IBA9ChartCtrlEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _IBA9ChartCtrlEvents_Event
    {
        event _IBA9ChartCtrlEvents_OnUserSelectEventHandler OnUserSelect;
        event _IBA9ChartCtrlEvents_OnShowPropertyEventHandler OnShowProperty;
        event _IBA9ChartCtrlEvents_OnUpdateToolTipEventHandler OnUpdateToolTip;
        event _IBA9ChartCtrlEvents_OnDragBarsEventHandler OnDragBars;
        event _IBA9ChartCtrlEvents_OnDragBarsCancelEventHandler OnDragBarsCancel;
        event _IBA9ChartCtrlEvents_OnProfileChangeEventHandler OnProfileChange;
        event _IBA9ChartCtrlEvents_OnMouseLeaveChartEventHandler OnMouseLeaveChart;
        event _IBA9ChartCtrlEvents_OnAxesChangedEventHandler OnAxesChanged;
    }
}
