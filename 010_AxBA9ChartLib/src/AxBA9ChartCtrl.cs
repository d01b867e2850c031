/*
 * Wraps an ActiveX chart control for Windows Forms by deriving from AxHost, which creates the COM
 * object from the class id and then calls AttachInterfaces and CreateSink, and calls DetachSink on
 * teardown. AttachInterfaces stores the control's IBA9ChartCtrl interface in ocx. Every public
 * method and property first checks ocx for null and throws InvalidActiveXStateException if it is;
 * otherwise it forwards its arguments unchanged to ocx. CreateSink connects an event multicaster,
 * built with a reference to this wrapper, to the control's _IBA9ChartCtrlEvents connection point
 * and keeps the resulting cookie for DetachSink. Eight events keep their handlers in private
 * delegate fields that are updated without locks, and the internal RaiseOnOn methods invoke those
 * handlers.
 */
namespace AxBA9ChartLib
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using BA9ChartLib;

    /// <summary>
    /// ClsidAttribute gives the class id AxHost uses to create the COM object. It holds the same
    /// GUID as the string passed to the base constructor below, so changing one without the other
    /// leaves them out of step. DefaultEvent makes OnUserSelect the event the Windows Forms
    /// designer wires when the control is double-clicked. DesignTimeVisible lets the control appear
    /// on the designer surface.
    /// </summary>
    [DesignTimeVisible(true), DefaultEvent("OnUserSelect"), AxHost.ClsidAttribute("{98317fad-eba9-440a-94c7-7a322a3d7e9a}")]
    public class AxBA9ChartCtrl : AxHost
    {
        /// <summary>
        /// Interface pointer to the hosted control, set only by AttachInterfaces. It stays null
        /// until that runs, and also if the cast there fails. That null state is what every
        /// member's guard tests for.
        /// </summary>
        private IBA9ChartCtrl ocx;
        /// <summary>
        /// Sink object handed to the connection point in CreateSink. It is constructed with a
        /// reference to this wrapper.
        /// </summary>
        private AxBA9ChartCtrlEventMulticaster eventMulticaster;
        /// <summary>
        /// Connection returned by ConnectionPointCookie in CreateSink. DetachSink calls Disconnect
        /// on it to end the control's event calls. It remains null if CreateSink failed before
        /// assigning it.
        /// </summary>
        private ConnectionPointCookie cookie;
        /// <summary>
        /// Backing delegate for OnUserSelect. Like the seven fields after it, it is null while no
        /// handler is subscribed. Because delegates are immutable, the add and remove accessors
        /// replace it with a new delegate rather than changing it in place.
        /// </summary>
        private EventHandler OnOnUserSelectEvent;
        private EventHandler OnOnShowPropertyEvent;
        private EventHandler OnOnUpdateToolTipEvent;
        private EventHandler OnOnDragBarsEvent;
        private EventHandler OnOnDragBarsCancelEvent;
        private EventHandler OnOnProfileChangeEvent;
        private EventHandler OnOnMouseLeaveChartEvent;
        private EventHandler OnOnAxesChangedEvent;

        /// <summary>
        /// Subscribers are stored in OnOnUserSelectEvent, and RaiseOnOnUserSelect invokes them.
        /// </summary>
        public event EventHandler OnUserSelect
        {
            add
            {
                EventHandler handler;
                EventHandler onOnUserSelectEvent = this.OnOnUserSelectEvent;
                // The loop is a lock-free compare-and-swap. It takes a snapshot, builds the
                // combined delegate from it, and CompareExchange writes the result only if the
                // field still holds the snapshot. CompareExchange returns the field's value at the
                // moment of the call, so a mismatch means another thread changed the field, and
                // the loop retries from that newer value. Example: this thread reads null, another
                // thread installs h1, and this thread's exchange returns h1 instead of null. The
                // retry then combines h1 with value, so neither handler is lost.
                do
                {
                    handler = onOnUserSelectEvent;
                    // Delegate.Combine with a null snapshot yields value itself. With a null value
                    // it yields the snapshot unchanged, so subscribing null has no effect.
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onOnUserSelectEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnUserSelectEvent, handler3, handler);
                }
                while (onOnUserSelectEvent != handler);
            }
            // Uses the same retry loop as add, with Delegate.Remove in place of Combine.
            remove
            {
                EventHandler handler;
                EventHandler onOnUserSelectEvent = this.OnOnUserSelectEvent;
                do
                {
                    handler = onOnUserSelectEvent;
                    // Delegate.Remove drops the last matching occurrence of value from the
                    // invocation list. It returns the list unchanged if value is absent. It
                    // returns null when the last handler is removed, which puts the field back in
                    // its no-subscriber state.
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onOnUserSelectEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnUserSelectEvent, handler3, handler);
                }
                while (onOnUserSelectEvent != handler);
            }
        }

        /// <summary>
        /// Uses the same lock-free add and remove pattern as OnUserSelect, against
        /// OnOnShowPropertyEvent; RaiseOnOnShowProperty fires it.
        /// </summary>
        public event EventHandler OnShowProperty
        {
            add
            {
                EventHandler handler;
                EventHandler onOnShowPropertyEvent = this.OnOnShowPropertyEvent;
                do
                {
                    handler = onOnShowPropertyEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onOnShowPropertyEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnShowPropertyEvent, handler3, handler);
                }
                while (onOnShowPropertyEvent != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler onOnShowPropertyEvent = this.OnOnShowPropertyEvent;
                do
                {
                    handler = onOnShowPropertyEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onOnShowPropertyEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnShowPropertyEvent, handler3, handler);
                }
                while (onOnShowPropertyEvent != handler);
            }
        }

        /// <summary>
        /// Backed by OnOnUpdateToolTipEvent with the same compare-and-swap accessors;
        /// RaiseOnOnUpdateToolTip invokes its handlers.
        /// </summary>
        public event EventHandler OnUpdateToolTip
        {
            add
            {
                EventHandler handler;
                EventHandler onOnUpdateToolTipEvent = this.OnOnUpdateToolTipEvent;
                do
                {
                    handler = onOnUpdateToolTipEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onOnUpdateToolTipEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnUpdateToolTipEvent, handler3, handler);
                }
                while (onOnUpdateToolTipEvent != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler onOnUpdateToolTipEvent = this.OnOnUpdateToolTipEvent;
                do
                {
                    handler = onOnUpdateToolTipEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onOnUpdateToolTipEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnUpdateToolTipEvent, handler3, handler);
                }
                while (onOnUpdateToolTipEvent != handler);
            }
        }

        /// <summary>
        /// Stores handlers in OnOnDragBarsEvent with the retry-until-unchanged pattern used by
        /// every event here; RaiseOnOnDragBars fires it.
        /// </summary>
        public event EventHandler OnDragBars
        {
            add
            {
                EventHandler handler;
                EventHandler onOnDragBarsEvent = this.OnOnDragBarsEvent;
                do
                {
                    handler = onOnDragBarsEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onOnDragBarsEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnDragBarsEvent, handler3, handler);
                }
                while (onOnDragBarsEvent != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler onOnDragBarsEvent = this.OnOnDragBarsEvent;
                do
                {
                    handler = onOnDragBarsEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onOnDragBarsEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnDragBarsEvent, handler3, handler);
                }
                while (onOnDragBarsEvent != handler);
            }
        }

        /// <summary>
        /// Backed by OnOnDragBarsCancelEvent and raised through RaiseOnOnDragBarsCancel; its
        /// accessors mirror those of OnDragBars.
        /// </summary>
        public event EventHandler OnDragBarsCancel
        {
            add
            {
                EventHandler handler;
                EventHandler onOnDragBarsCancelEvent = this.OnOnDragBarsCancelEvent;
                do
                {
                    handler = onOnDragBarsCancelEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onOnDragBarsCancelEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnDragBarsCancelEvent, handler3, handler);
                }
                while (onOnDragBarsCancelEvent != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler onOnDragBarsCancelEvent = this.OnOnDragBarsCancelEvent;
                do
                {
                    handler = onOnDragBarsCancelEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onOnDragBarsCancelEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnDragBarsCancelEvent, handler3, handler);
                }
                while (onOnDragBarsCancelEvent != handler);
            }
        }

        /// <summary>
        /// Handlers live in OnOnProfileChangeEvent, and RaiseOnOnProfileChange invokes them; the
        /// same lock-free accessors apply.
        /// </summary>
        public event EventHandler OnProfileChange
        {
            add
            {
                EventHandler handler;
                EventHandler onOnProfileChangeEvent = this.OnOnProfileChangeEvent;
                do
                {
                    handler = onOnProfileChangeEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onOnProfileChangeEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnProfileChangeEvent, handler3, handler);
                }
                while (onOnProfileChangeEvent != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler onOnProfileChangeEvent = this.OnOnProfileChangeEvent;
                do
                {
                    handler = onOnProfileChangeEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onOnProfileChangeEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnProfileChangeEvent, handler3, handler);
                }
                while (onOnProfileChangeEvent != handler);
            }
        }

        /// <summary>
        /// Backed by OnOnMouseLeaveChartEvent with the shared compare-and-swap accessors;
        /// RaiseOnOnMouseLeaveChart fires it.
        /// </summary>
        public event EventHandler OnMouseLeaveChart
        {
            add
            {
                EventHandler handler;
                EventHandler onOnMouseLeaveChartEvent = this.OnOnMouseLeaveChartEvent;
                do
                {
                    handler = onOnMouseLeaveChartEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onOnMouseLeaveChartEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnMouseLeaveChartEvent, handler3, handler);
                }
                while (onOnMouseLeaveChartEvent != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler onOnMouseLeaveChartEvent = this.OnOnMouseLeaveChartEvent;
                do
                {
                    handler = onOnMouseLeaveChartEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onOnMouseLeaveChartEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnMouseLeaveChartEvent, handler3, handler);
                }
                while (onOnMouseLeaveChartEvent != handler);
            }
        }

        /// <summary>
        /// Backed by OnOnAxesChangedEvent; RaiseOnOnAxesChanged invokes its handlers.
        /// </summary>
        public event EventHandler OnAxesChanged
        {
            add
            {
                EventHandler handler;
                EventHandler onOnAxesChangedEvent = this.OnOnAxesChangedEvent;
                do
                {
                    handler = onOnAxesChangedEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onOnAxesChangedEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnAxesChangedEvent, handler3, handler);
                }
                while (onOnAxesChangedEvent != handler);
            }
            // Removing a handler that was never added returns the same delegate. The exchange then
            // writes back an identical value and succeeds on the first pass, unless another thread
            // changed the field in between.
            remove
            {
                EventHandler handler;
                EventHandler onOnAxesChangedEvent = this.OnOnAxesChangedEvent;
                do
                {
                    handler = onOnAxesChangedEvent;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onOnAxesChangedEvent = Interlocked.CompareExchange<EventHandler>(ref this.OnOnAxesChangedEvent, handler3, handler);
                }
                while (onOnAxesChangedEvent != handler);
            }
        }

        /// <summary>
        /// The GUID string names the COM class to instantiate and matches the ClsidAttribute on the
        /// class. Nothing else happens here, because ocx and the sink are filled in later when
        /// AxHost calls AttachInterfaces and CreateSink.
        /// </summary>
        public AxBA9ChartCtrl() : base("98317fad-eba9-440a-94c7-7a322a3d7e9a")
        {
        }

        /// <summary>
        /// Every wrapper member follows this shape. If ocx is null because the control is not yet
        /// attached or the interface cast failed, it throws InvalidActiveXStateException with the
        /// member name and the kind of access (MethodInvoke, PropertyGet or PropertySet). Otherwise
        /// it makes exactly one call on ocx and returns that call's result. There is no try block,
        /// so any exception from the COM call reaches the caller.
        /// </summary>
        public virtual void AddAllSelectedToStrong()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("AddAllSelectedToStrong", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AddAllSelectedToStrong();
        }

        /// <summary>
        /// GetOcx returns the underlying ActiveX object, which is cast to IBA9ChartCtrl. Any
        /// exception is swallowed, including an InvalidCastException if the object lacks that
        /// interface. A failure here is therefore not reported at attach time; it shows up later as
        /// InvalidActiveXStateException from the first member used.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                this.ocx = (IBA9ChartCtrl) this.GetOcx();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ConnectionPointCookie registers eventMulticaster as the sink for the control's
        /// _IBA9ChartCtrlEvents interface, so the control's event calls reach the multicaster. It
        /// reads ocx, so it depends on AttachInterfaces having stored ocx first. If connecting
        /// throws, the exception is swallowed and cookie is not assigned. The wrapper is then left
        /// with no event connection, while the forwarding members still work as long as ocx is set.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxBA9ChartCtrlEventMulticaster(this);
                this.cookie = new ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(_IBA9ChartCtrlEvents));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disconnect releases the connection made in CreateSink. If cookie is null because
        /// CreateSink failed, the resulting NullReferenceException is caught along with any COM
        /// error, so teardown carries on.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                this.cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The wrapper does no validation of fileName, width, height or format; all four go to the
        /// control exactly as given.
        /// </summary>
        public virtual void ExportChart(string fileName, int width, int height, ExportFormats format)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ExportChart", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ExportChart(fileName, width, height, format);
        }

        /// <summary>
        /// Differs from ExportChart only by the extra lineWidth, which is passed to the control as
        /// given.
        /// </summary>
        public virtual void ExportChartWithLineWidth(string fileName, int width, int height, ExportFormats format, int lineWidth)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ExportChartWithLineWidth", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ExportChartWithLineWidth(fileName, width, height, format, lineWidth);
        }

        /// <summary>
        /// The three out values come straight from the control. If the guard throws, the out
        /// parameters are never assigned, which C# allows because the method exits by exception.
        /// </summary>
        public virtual void GetAxesPositions(out double indexRelative, out double indexCenter, out double prcCenter)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetAxesPositions", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetAxesPositions(out indexRelative, out indexCenter, out prcCenter);
        }

        /// <summary>
        /// Returns the control's value typed as object, as the interface declares it, so callers
        /// must cast it to the type they expect.
        /// </summary>
        public virtual object GetAllClusterIDs()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetAllClusterIDs", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetAllClusterIDs();
        }

        /// <summary>
        /// The four outs are in the order bottom-left, top-left, top-right, bottom-right, the same
        /// corner order that GetGamePlanNames and SetGamePlanNames use.
        /// </summary>
        public virtual void GetGamePlanElementsByCorners(out object leftBottomCorner, out object leftTopCorner, out object rightTopCorner, out object rightBottomCorner)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetGamePlanElementsByCorners", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGamePlanElementsByCorners(out leftBottomCorner, out leftTopCorner, out rightTopCorner, out rightBottomCorner);
        }

        /// <summary>
        /// Reads the four corner names in the order SetGamePlanNames takes them, so the outputs can
        /// be passed straight back to it.
        /// </summary>
        public virtual void GetGamePlanNames(out string bottomLeft, out string topLeft, out string topRight, out string bottomRight)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetGamePlanNames", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetGamePlanNames(out bottomLeft, out topLeft, out topRight, out bottomRight);
        }

        /// <summary>
        /// The IDs arrive through an out object rather than a return value, following the interface
        /// signature; the wrapper does not inspect the object.
        /// </summary>
        public virtual void GetStrongSelected(out object arrIDs)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetStrongSelected", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetStrongSelected(out arrIDs);
        }

        /// <summary>
        /// Reports four flags, one per slot. SetProfileNames and SetVisibilityTrendLines also take
        /// exactly four values in first-to-fourth order.
        /// </summary>
        public virtual void GetUsingProfiles(out bool use1, out bool use2, out bool use3, out bool use4)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetUsingProfiles", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.GetUsingProfiles(out use1, out use2, out use3, out use4);
        }

        /// <summary>
        /// The answer comes back through the posShow out parameter, whereas IsTrendLineVisibile
        /// below returns its answer directly.
        /// </summary>
        public virtual void IsTrendLinePossibleShow(int profileIndex, out bool posShow)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsTrendLinePossibleShow", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IsTrendLinePossibleShow(profileIndex, out posShow);
        }

        /// <summary>
        /// index is forwarded unchecked; which values are valid is decided by the control.
        /// </summary>
        public virtual bool IsTrendLineVisibile(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsTrendLineVisibile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.IsTrendLineVisibile(index);
        }

        public virtual void RefreshChart()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RefreshChart", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.RefreshChart();
        }

        public virtual void ResetAxes()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ResetAxes", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ResetAxes();
        }

        public virtual void ResetSort()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ResetSort", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ResetSort();
        }

        /// <summary>
        /// Invokes the OnAxesChanged subscribers with the sender and arguments it is given. With no
        /// subscribers the field is null and nothing happens. Because the method is internal, only
        /// code in this assembly can raise the event.
        /// </summary>
        internal void RaiseOnOnAxesChanged(object sender, EventArgs e)
        {
            // The null check is needed because invoking a null delegate throws
            // NullReferenceException.
            if (this.OnOnAxesChangedEvent != null)
            {
                this.OnOnAxesChangedEvent(sender, e);
            }
        }

        /// <summary>
        /// Same null-checked invocation, for the OnDragBars subscribers.
        /// </summary>
        internal void RaiseOnOnDragBars(object sender, EventArgs e)
        {
            if (this.OnOnDragBarsEvent != null)
            {
                this.OnOnDragBarsEvent(sender, e);
            }
        }

        /// <summary>
        /// Fires OnDragBarsCancel only when at least one handler is subscribed.
        /// </summary>
        internal void RaiseOnOnDragBarsCancel(object sender, EventArgs e)
        {
            if (this.OnOnDragBarsCancelEvent != null)
            {
                this.OnOnDragBarsCancelEvent(sender, e);
            }
        }

        /// <summary>
        /// Fires OnMouseLeaveChart, passing sender and e through unchanged.
        /// </summary>
        internal void RaiseOnOnMouseLeaveChart(object sender, EventArgs e)
        {
            if (this.OnOnMouseLeaveChartEvent != null)
            {
                this.OnOnMouseLeaveChartEvent(sender, e);
            }
        }

        /// <summary>
        /// Fires OnProfileChange; with no subscribers the call does nothing.
        /// </summary>
        internal void RaiseOnOnProfileChange(object sender, EventArgs e)
        {
            if (this.OnOnProfileChangeEvent != null)
            {
                this.OnOnProfileChangeEvent(sender, e);
            }
        }

        /// <summary>
        /// Same null-checked invocation, for the OnShowProperty subscribers.
        /// </summary>
        internal void RaiseOnOnShowProperty(object sender, EventArgs e)
        {
            if (this.OnOnShowPropertyEvent != null)
            {
                this.OnOnShowPropertyEvent(sender, e);
            }
        }

        /// <summary>
        /// Fires OnUpdateToolTip when any handler is subscribed.
        /// </summary>
        internal void RaiseOnOnUpdateToolTip(object sender, EventArgs e)
        {
            if (this.OnOnUpdateToolTipEvent != null)
            {
                this.OnOnUpdateToolTipEvent(sender, e);
            }
        }

        /// <summary>
        /// Fires OnUserSelect, the class's default event, with the given sender and arguments.
        /// </summary>
        internal void RaiseOnOnUserSelect(object sender, EventArgs e)
        {
            if (this.OnOnUserSelectEvent != null)
            {
                this.OnOnUserSelectEvent(sender, e);
            }
        }

        /// <summary>
        /// index is forwarded unchecked. The ID comes back as a string, while
        /// SelectedElementTargetID returns an int.
        /// </summary>
        public virtual string SelectedElementID(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SelectedElementID(index);
        }

        /// <summary>
        /// Each SelectedElement accessor fetches one field per COM call. ToolTipBarValues, by
        /// contrast, returns a set of values with the same names in a single call.
        /// </summary>
        public virtual int SelectedElementCount(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SelectedElementCount(index);
        }

        /// <summary>
        /// The explicit conversion gives the wrapper a double return type whatever numeric type the
        /// interface declares. The other double-returning SelectedElement accessors apply the same
        /// conversion.
        /// </summary>
        public virtual double SelectedElementIndex(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return (double) this.ocx.SelectedElementIndex(index);
        }

        public virtual string SelectedElementName(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SelectedElementName(index);
        }

        /// <summary>
        /// Returned through the same explicit double conversion as SelectedElementIndex.
        /// </summary>
        public virtual double SelectedElementPercentComposition(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementPercentComposition", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return (double) this.ocx.SelectedElementPercentComposition(index);
        }

        /// <summary>
        /// Returns the target ID as an int; the matching name comes from
        /// SelectedElementTargetGroupName.
        /// </summary>
        public virtual int SelectedElementTargetID(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementTargetID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SelectedElementTargetID(index);
        }

        public virtual string SelectedElementTargetGroupName(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementTargetGroupName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SelectedElementTargetGroupName(index);
        }

        /// <summary>
        /// Converted to double like the other numeric SelectedElement values.
        /// </summary>
        public virtual double SelectedElementVolumeInfo(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementVolumeInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return (double) this.ocx.SelectedElementVolumeInfo(index);
        }

        /// <summary>
        /// Same explicit double conversion, with index forwarded unchecked.
        /// </summary>
        public virtual double SelectedElementWeight(int index)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectedElementWeight", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return (double) this.ocx.SelectedElementWeight(index);
        }

        /// <summary>
        /// Takes the same three values, in the same order, that GetAxesPositions returns, so a read
        /// position can be restored by passing the values back.
        /// </summary>
        public virtual void SetAxesPositions(double indexRelative, double indexCenter, double prcCenter)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetAxesPositions", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetAxesPositions(indexRelative, indexCenter, prcCenter);
        }

        /// <summary>
        /// Expects the corners in the order bottom-left, top-left, top-right, bottom-right,
        /// matching GetGamePlanNames.
        /// </summary>
        public virtual void SetGamePlanNames(string bottomLeft, string topLeft, string topRight, string bottomRight)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetGamePlanNames", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetGamePlanNames(bottomLeft, topLeft, topRight, bottomRight);
        }

        /// <summary>
        /// Accepts exactly four names, matching the four flags of GetUsingProfiles; this call
        /// cannot name more or fewer.
        /// </summary>
        public virtual void SetProfileNames(string name1, string name2, string name3, string name4)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetProfileNames", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetProfileNames(name1, name2, name3, name4);
        }

        /// <summary>
        /// arrIDs is typed as object, so the wrapper imposes no element type; the control
        /// interprets it.
        /// </summary>
        public virtual void SetSelectionByID(object arrIDs)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetSelectionByID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSelectionByID(arrIDs);
        }

        /// <summary>
        /// turnON is forwarded as given, so one call covers both setting and clearing, depending on
        /// its value.
        /// </summary>
        public virtual void SetStrongSelection(object arrIDs, bool turnON)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetStrongSelection", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetStrongSelection(arrIDs, turnON);
        }

        /// <summary>
        /// width is passed to the control with no range check in the wrapper.
        /// </summary>
        public virtual void SetTrendLineWidth(int width)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetTrendLineWidth", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetTrendLineWidth(width);
        }

        /// <summary>
        /// Four flags in first-to-fourth order, the same slot order as GetUsingProfiles and
        /// SetProfileNames.
        /// </summary>
        public virtual void SetVisibilityTrendLines(bool inFirst, bool inSecond, bool inThird, bool inFourth)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetVisibilityTrendLines", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetVisibilityTrendLines(inFirst, inSecond, inThird, inFourth);
        }

        /// <summary>
        /// The four SortBarsBy methods share this shape: ascending is forwarded and all sorting
        /// happens inside the control.
        /// </summary>
        public virtual void SortBarsByGroupID(bool ascending)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SortBarsByGroupID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SortBarsByGroupID(ascending);
        }

        public virtual void SortBarsByID(bool ascending)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SortBarsByID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SortBarsByID(ascending);
        }

        public virtual void SortBarsByIndex(bool ascending)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SortBarsByIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SortBarsByIndex(ascending);
        }

        public virtual void SortBarsByPercentComposition(bool ascending)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SortBarsByPercentComposition", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SortBarsByPercentComposition(ascending);
        }

        /// <summary>
        /// Gathers ten out values in one COM call. Nine of them share names with the
        /// SelectedElement accessors, and percentPenetration has no single-value accessor in this
        /// class.
        /// </summary>
        public virtual void ToolTipBarValues(out string iD, out string name, out int count, out double weight, out double volumeInfo, out int targetID, out string targetGroupName, out double percentComposition, out double index, out double percentPenetration)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ToolTipBarValues", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ToolTipBarValues(out iD, out name, out count, out weight, out volumeInfo, out targetID, out targetGroupName, out percentComposition, out index, out percentPenetration);
        }

        /// <summary>
        /// DispId ties the property to the control's dispatch id 9.
        /// DesignerSerializationVisibility.Hidden keeps the designer from writing the value into
        /// generated code, so it must be set in code at run time. The getter and setter guards
        /// report PropertyGet and PropertySet respectively.
        /// </summary>
        [DispId(9), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool AntiAliasing
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AntiAliasing", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AntiAliasing;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AntiAliasing", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AntiAliasing = value;
            }
        }

        /// <summary>
        /// Hidden from designer serialization like AntiAliasing; the string is forwarded in both
        /// directions without checks.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(4)]
        public virtual string ChartFile
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ChartFile", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ChartFile;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ChartFile", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ChartFile = value;
            }
        }

        /// <summary>
        /// Read and written straight through ocx; as with ChartFile, the wrapper does not interpret
        /// the text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(5)]
        public virtual string ChartText
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ChartText", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ChartText;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ChartText", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ChartText = value;
            }
        }

        /// <summary>
        /// The ChartTypes value passes through unchanged in both directions.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(8)]
        public virtual ChartTypes ChartType
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ChartType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ChartType;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ChartType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ChartType = value;
            }
        }

        /// <summary>
        /// Forwarded both ways; the wrapper keeps no copy of the flag.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(1)]
        public virtual bool EnableSelection
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("EnableSelection", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.EnableSelection;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("EnableSelection", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.EnableSelection = value;
            }
        }

        /// <summary>
        /// Write-only: only a setter is declared, so the current position cannot be read through
        /// the wrapper. Browsable(false) also keeps it out of the property grid.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(19)]
        public virtual LegendPosition LegendPosition
        {
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LegendPosition", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.LegendPosition = value;
            }
        }

        /// <summary>
        /// The int is forwarded both ways with no range check against ProfilesCount in the wrapper.
        /// </summary>
        [DispId(6), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int Profile
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Profile", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Profile;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Profile", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Profile = value;
            }
        }

        /// <summary>
        /// Read-only: only a getter is declared, so assigning it does not compile.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(3)]
        public virtual int ProfilesCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ProfilesCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ProfilesCount;
            }
        }

        [DispId(7), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShowID
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ShowID", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ShowID;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ShowID", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ShowID = value;
            }
        }

        /// <summary>
        /// Read-only like ProfilesCount; every read makes a fresh COM call.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(2)]
        public virtual int SelectedCount
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SelectedCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SelectedCount;
            }
        }

        /// <summary>
        /// Typed as object, so the wrapper imposes no shape on the color data. The same holds for
        /// TargetGroupsColors and TrendLinesColors.
        /// </summary>
        [DispId(26), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object GamePlanCornersColors
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GamePlanCornersColors", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GamePlanCornersColors;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GamePlanCornersColors", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.GamePlanCornersColors = value;
            }
        }

        /// <summary>
        /// Passes the object through in both directions without inspecting it.
        /// </summary>
        [DispId(21), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object TargetGroupsColors
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TargetGroupsColors", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TargetGroupsColors;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TargetGroupsColors", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TargetGroupsColors = value;
            }
        }

        /// <summary>
        /// Last of the three color properties, forwarded unchanged in both directions like the
        /// other two.
        /// </summary>
        [DispId(22), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object TrendLinesColors
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TrendLinesColors", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TrendLinesColors;
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TrendLinesColors", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TrendLinesColors = value;
            }
        }
    }
}
