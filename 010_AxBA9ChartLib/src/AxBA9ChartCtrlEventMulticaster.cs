/*
 * Relays each callback from the chart control's event interface to the host AxBA9ChartCtrl by
 * calling the host's matching RaiseOn method. The host is passed as sender and EventArgs.Empty as
 * the arguments, because none of the callbacks carries data. The only state is the host reference,
 * which is set once at construction and read by every method.
 */
namespace AxBA9ChartLib
{
    using System;
    using System.Runtime.InteropServices;
    using BA9ChartLib;

    /// <summary>
    /// The sink that AxBA9ChartCtrl.CreateSink connects to the control's _IBA9ChartCtrlEvents
    /// source: each event the control fires is raised again as the host's own .NET event, with the
    /// host as sender.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxBA9ChartCtrlEventMulticaster : _IBA9ChartCtrlEvents
    {
        /// <summary>
        /// Every callback dereferences this field and the constructor does not check it, so the
        /// instance must be built with a non-null host.
        /// </summary>
        private AxBA9ChartCtrl parent;

        public AxBA9ChartCtrlEventMulticaster(AxBA9ChartCtrl parent)
        {
            this.parent = parent;
        }

        public virtual void OnDragBars()
        {
            // The methods are virtual, so a subclass can change the handling of a single event and
            // leave the other seven forwarding as they are.
            this.parent.RaiseOnOnDragBars(this.parent, EventArgs.Empty);
        }

        public virtual void OnDragBarsCancel()
        {
            this.parent.RaiseOnOnDragBarsCancel(this.parent, EventArgs.Empty);
        }

        public virtual void OnUserSelect()
        {
            this.parent.RaiseOnOnUserSelect(this.parent, EventArgs.Empty);
        }

        public virtual void OnUpdateToolTip()
        {
            this.parent.RaiseOnOnUpdateToolTip(this.parent, EventArgs.Empty);
        }

        public virtual void OnShowProperty()
        {
            this.parent.RaiseOnOnShowProperty(this.parent, EventArgs.Empty);
        }

        public virtual void OnProfileChange()
        {
            this.parent.RaiseOnOnProfileChange(this.parent, EventArgs.Empty);
        }

        public virtual void OnMouseLeaveChart()
        {
            this.parent.RaiseOnOnMouseLeaveChart(this.parent, EventArgs.Empty);
        }

        public virtual void OnAxesChanged()
        {
            this.parent.RaiseOnOnAxesChanged(this.parent, EventArgs.Empty);
        }
    }
}
