using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;
using System.Reflection;
using System.Threading;

namespace BA9ChartLib
{
	internal sealed partial class _IBA9ChartCtrlEvents_EventProvider : _IBA9ChartCtrlEvents_Event, IDisposable
	{

		/// <summary>
		/// Subscribes one handler by giving it a new sink advised on the control's connection
		/// point.
		/// </summary>
		public void add_OnUserSelect(_IBA9ChartCtrlEvents_OnUserSelectEventHandler handler)
		{
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;
			try
			{
				// Every add and remove method locks this same instance, so the list and the
				// connection point only change under one lock.
				Monitor.Enter(this, ref lockTaken);
				// The connection is made lazily on the first subscription. This also happens again
				// after the last unsubscribe has released it.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
				cookie = 0;
				// Advise runs before the helper joins the list, so if it throws the list stays
				// unchanged. Every subscription gets its own sink and cookie, so one sink carries
				// exactly one delegate.
				m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
				// The cookie is kept so the remove method can Unadvise exactly this sink.
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnUserSelectDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Unsubscribes the first sink whose OnUserSelect delegate equals the handler.
		/// </summary>
		public void remove_OnUserSelect(_IBA9ChartCtrlEvents_OnUserSelectEventHandler handler)
		{
			int count;
			int index;
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				// The list is null while nothing is subscribed, and removing then does nothing.
				// Removing a handler that was never added also leaves everything unchanged.
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 < count)
					{
						do
						{
							sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
							// Delegate Equals matches on method and target, so a separate but
							// equal delegate instance still removes the subscription. Sinks
							// created for other events have null here and are skipped.
							if (sinkHelper.m_OnUserSelectDelegate != null && sinkHelper.m_OnUserSelectDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								// After Unadvise the control no longer calls into this sink.
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// count was read before RemoveAt, so count <= 1 means the list is
								// now empty. The last unsubscribe releases the connection point
								// and drops the list, and the next add runs Init again. The two
								// fields are always null together or set together.
								if (count <= 1)
								{
									// Releases the runtime callable wrapper's reference to the
									// connection point before the field is cleared.
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								// Stop at the first match, because RemoveAt shifted later entries
								// down and count is now stale. A handler added twice takes two
								// removes.
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// The remaining add and remove pairs repeat this pattern, each setting or matching only
		/// its own delegate field on the sink.
		/// </summary>
		public void add_OnShowProperty(_IBA9ChartCtrlEvents_OnShowPropertyEventHandler handler)
		{
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
				cookie = 0;
				m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnShowPropertyDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void remove_OnShowProperty(_IBA9ChartCtrlEvents_OnShowPropertyEventHandler handler)
		{
			int count;
			int index;
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 < count)
					{
						do
						{
							sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnShowPropertyDelegate != null && sinkHelper.m_OnShowPropertyDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void add_OnUpdateToolTip(_IBA9ChartCtrlEvents_OnUpdateToolTipEventHandler handler)
		{
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
				cookie = 0;
				m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnUpdateToolTipDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void remove_OnUpdateToolTip(_IBA9ChartCtrlEvents_OnUpdateToolTipEventHandler handler)
		{
			int count;
			int index;
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 < count)
					{
						do
						{
							sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnUpdateToolTipDelegate != null && sinkHelper.m_OnUpdateToolTipDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void add_OnDragBars(_IBA9ChartCtrlEvents_OnDragBarsEventHandler handler)
		{
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
				cookie = 0;
				m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnDragBarsDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void remove_OnDragBars(_IBA9ChartCtrlEvents_OnDragBarsEventHandler handler)
		{
			int count;
			int index;
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 < count)
					{
						do
						{
							sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnDragBarsDelegate != null && sinkHelper.m_OnDragBarsDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void add_OnDragBarsCancel(_IBA9ChartCtrlEvents_OnDragBarsCancelEventHandler handler)
		{
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
				cookie = 0;
				m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnDragBarsCancelDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void remove_OnDragBarsCancel(_IBA9ChartCtrlEvents_OnDragBarsCancelEventHandler handler)
		{
			int count;
			int index;
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 < count)
					{
						do
						{
							sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnDragBarsCancelDelegate != null && sinkHelper.m_OnDragBarsCancelDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void add_OnProfileChange(_IBA9ChartCtrlEvents_OnProfileChangeEventHandler handler)
		{
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
				cookie = 0;
				m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnProfileChangeDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void remove_OnProfileChange(_IBA9ChartCtrlEvents_OnProfileChangeEventHandler handler)
		{
			int count;
			int index;
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 < count)
					{
						do
						{
							sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnProfileChangeDelegate != null && sinkHelper.m_OnProfileChangeDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void add_OnMouseLeaveChart(_IBA9ChartCtrlEvents_OnMouseLeaveChartEventHandler handler)
		{
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
				cookie = 0;
				m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnMouseLeaveChartDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void remove_OnMouseLeaveChart(_IBA9ChartCtrlEvents_OnMouseLeaveChartEventHandler handler)
		{
			int count;
			int index;
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 < count)
					{
						do
						{
							sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnMouseLeaveChartDelegate != null && sinkHelper.m_OnMouseLeaveChartDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void add_OnAxesChanged(_IBA9ChartCtrlEvents_OnAxesChangedEventHandler handler)
		{
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
				cookie = 0;
				m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnAxesChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public void remove_OnAxesChanged(_IBA9ChartCtrlEvents_OnAxesChangedEventHandler handler)
		{
			int count;
			int index;
			_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 < count)
					{
						do
						{
							sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnAxesChangedDelegate != null && sinkHelper.m_OnAxesChangedDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		public _IBA9ChartCtrlEvents_EventProvider(object connectionPointContainer)
		{
			// The control is held weakly so this provider does not keep it alive. The cast throws
			// InvalidCastException when the object is not an IConnectionPointContainer.
			m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) connectionPointContainer, false);
		}

		public void Dispose()
		{
			// Runs the finalize logic of this instance through reflection. SuppressFinalize then
			// keeps the garbage collector from running it a second time.
			typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finds the event connection point on the control and starts an empty sink list alongside
		/// it.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint = null;
			// IID of the event interface looked up on the control's connection point container. It
			// has to match the source interface the control exposes, or FindConnectionPoint finds
			// nothing.
			Guid eventsIid = new Guid(new byte[] { 48, 111, 109, 253, 105, 24, 251, 69, 180, 213, 30, 127, 54, 134, 89, 21 });
			((IConnectionPointContainer) m_wkConnectionPointContainer.Target).FindConnectionPoint(ref eventsIid, out connectionPoint);
			m_ConnectionPoint = (IConnectionPoint) connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}

		private WeakReference m_wkConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;
	}
}
