/*
 * Bridges the chart control's COM connection point to .NET events. Each handler added to one of
 * the eight events gets its own sink helper object, which is advised to the connection point and
 * stores the handler in the one field that matches that event. The connection point is looked up
 * lazily by Init on the first add, through a weak reference to the container given to the
 * constructor, and the list of sink helpers is created alongside it. Removing a handler unadvises
 * the first sink whose field equals it, and removing the last sink releases the connection point
 * and clears both fields, so a later add starts over with Init. Dispose or the finalizer run
 * Cleanup, which unadvises whatever sinks remain, and all of these paths take the lock on this
 * instance.
 */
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
		/// Each add creates a separate sink and a separate Advise. Adding the same handler twice
		/// therefore yields two sinks with their own cookies, and each remove takes away only one
		/// of them.
		/// </summary>
		public event _IBA9ChartCtrlEvents_OnUserSelectEventHandler OnUserSelect
		{
			add
			{
				_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
				int cookie;
				// lockTaken lets the finally block exit the monitor only if Monitor.Enter actually
				// acquired it.
				bool lockTaken = false;
				try
				{
					// Every add and remove accessor locks this same instance, so the list and the
					// connection point only change under one lock.
					Monitor.Enter(this, ref lockTaken);
					// A null connection point means no sink is connected, either before the first
					// add or after the last remove or Cleanup. Init then fetches the connection
					// point and makes a new empty list.
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _IBA9ChartCtrlEvents_SinkHelper();
					cookie = 0;
					// Advise hands the sink to the COM control, which fills in the cookie that
					// identifies this one connection.
					m_ConnectionPoint.Advise((object) sinkHelper, out cookie);
					// The cookie is kept so the remove accessor can Unadvise exactly this sink.
					sinkHelper.m_dwCookie = cookie;
					// Only this one delegate field is set on the new sink, which is what lets the
					// remove accessor tell which event the sink belongs to.
					sinkHelper.m_OnUserSelectDelegate = value;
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
			remove
			{
				int count;
				int index;
				_IBA9ChartCtrlEvents_SinkHelper sinkHelper;
				bool lockTaken = false;
				try
				{
					Monitor.Enter(this, ref lockTaken);
					// A null list means nothing is connected, so removing a handler that was never
					// added, or removing after Cleanup, does nothing.
					if (m_aEventSinkHelpers != null)
					{
						// count is read before any removal. Because the loop breaks right after
						// RemoveAt, the stale count is never used to index past the shrunken list.
						count = m_aEventSinkHelpers.Count;
						index = 0;
						if (0 < count)
						{
							do
							{
								sinkHelper = (_IBA9ChartCtrlEvents_SinkHelper) m_aEventSinkHelpers[index];
								// Sinks for other events have this field null and are skipped.
								// Delegate Equals compares target and method, so a handler built
								// anew from the same method on the same object still matches.
								if (sinkHelper.m_OnUserSelectDelegate != null && sinkHelper.m_OnUserSelectDelegate.Equals(value))
								{
									m_aEventSinkHelpers.RemoveAt(index);
									// Unadvise with the stored cookie ends the COM connection for
									// this sink only, leaving the other sinks connected.
									m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
									// count is the size before removal, so count <= 1 means the
									// list is now empty. Example: with sinks A and B, removing A
									// gives count 2 and the connection point stays for B; with
									// only A, count is 1 and the connection point is released.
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
		}

		/// <summary>
		/// Same pattern as OnUserSelect, but the sink keeps the handler in
		/// m_OnShowPropertyDelegate.
		/// </summary>
		public event _IBA9ChartCtrlEvents_OnShowPropertyEventHandler OnShowProperty
		{
			add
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
					sinkHelper.m_OnShowPropertyDelegate = value;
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
			remove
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
								// Only sinks created by OnShowProperty's add have this field set,
								// so a handler added to another event is never taken away here.
								if (sinkHelper.m_OnShowPropertyDelegate != null && sinkHelper.m_OnShowPropertyDelegate.Equals(value))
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
		}

		/// <summary>
		/// Same add and remove pattern, with m_OnUpdateToolTipDelegate as the matching field.
		/// </summary>
		public event _IBA9ChartCtrlEvents_OnUpdateToolTipEventHandler OnUpdateToolTip
		{
			add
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
					sinkHelper.m_OnUpdateToolTipDelegate = value;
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
			remove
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
								if (sinkHelper.m_OnUpdateToolTipDelegate != null && sinkHelper.m_OnUpdateToolTipDelegate.Equals(value))
								{
									m_aEventSinkHelpers.RemoveAt(index);
									m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
									// As in the other removes, releasing here means the next add
									// to any of the eight events calls Init again.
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
		}

		/// <summary>
		/// Same pattern using m_OnDragBarsDelegate. This event shares the one connection point and
		/// sink list with every other event.
		/// </summary>
		public event _IBA9ChartCtrlEvents_OnDragBarsEventHandler OnDragBars
		{
			add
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
					sinkHelper.m_OnDragBarsDelegate = value;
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
			remove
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
								if (sinkHelper.m_OnDragBarsDelegate != null && sinkHelper.m_OnDragBarsDelegate.Equals(value))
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
		}

		/// <summary>
		/// Same pattern using m_OnDragBarsCancelDelegate as the matching field.
		/// </summary>
		public event _IBA9ChartCtrlEvents_OnDragBarsCancelEventHandler OnDragBarsCancel
		{
			add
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
					sinkHelper.m_OnDragBarsCancelDelegate = value;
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
			remove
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
								if (sinkHelper.m_OnDragBarsCancelDelegate != null && sinkHelper.m_OnDragBarsCancelDelegate.Equals(value))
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
		}

		/// <summary>
		/// Same pattern using m_OnProfileChangeDelegate as the matching field.
		/// </summary>
		public event _IBA9ChartCtrlEvents_OnProfileChangeEventHandler OnProfileChange
		{
			add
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
					sinkHelper.m_OnProfileChangeDelegate = value;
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
			remove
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
								if (sinkHelper.m_OnProfileChangeDelegate != null && sinkHelper.m_OnProfileChangeDelegate.Equals(value))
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
		}

		/// <summary>
		/// Same pattern using m_OnMouseLeaveChartDelegate as the matching field.
		/// </summary>
		public event _IBA9ChartCtrlEvents_OnMouseLeaveChartEventHandler OnMouseLeaveChart
		{
			add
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
					sinkHelper.m_OnMouseLeaveChartDelegate = value;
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
			remove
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
								if (sinkHelper.m_OnMouseLeaveChartDelegate != null && sinkHelper.m_OnMouseLeaveChartDelegate.Equals(value))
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
		}

		/// <summary>
		/// Same pattern using m_OnAxesChangedDelegate, the last of the eight events that share this
		/// provider's state.
		/// </summary>
		public event _IBA9ChartCtrlEvents_OnAxesChangedEventHandler OnAxesChanged
		{
			add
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
					sinkHelper.m_OnAxesChangedDelegate = value;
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
			remove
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
								if (sinkHelper.m_OnAxesChangedDelegate != null && sinkHelper.m_OnAxesChangedDelegate.Equals(value))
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
		}

		/// <summary>
		/// The cast throws if the object does not implement IConnectionPointContainer. Holding the
		/// container only weakly means this provider does not keep it from being collected, and
		/// nothing is looked up until the first add.
		/// </summary>
		public _IBA9ChartCtrlEvents_EventProvider(object connectionPointContainer)
		{
			m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) connectionPointContainer, false);
		}

		public void Dispose()
		{
			// Runs the cleanup of the finalizer now. SuppressFinalize then keeps the garbage
			// collector from running it a second time.
			Cleanup();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs only if Dispose was not called, since Dispose suppresses finalization.
		/// </summary>
		~_IBA9ChartCtrlEvents_EventProvider()
		{
			Cleanup();
		}

		/// <summary>
		/// Unadvises every sink still connected and releases the connection point. Errors are
		/// ignored, because the control may already be gone when this runs from the finalizer.
		/// </summary>
		private void Cleanup()
		{
			// Cleanup takes the same lock as the accessors, so it cannot interleave with an add or
			// remove.
			lock (this)
			{
				// Nothing is connected, whether because of the last remove, an earlier Cleanup or
				// no add at all, so repeated calls do nothing.
				if (m_ConnectionPoint == null)
				{
					return;
				}
				try
				{
					foreach (_IBA9ChartCtrlEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					{
						// Each remaining sink is unadvised by its own cookie, covering sinks of
						// all eight events in one pass.
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
				}
				catch (Exception)
				{
				}
				// These assignments run even when an Unadvise or the release threw, so the
				// provider ends in the same empty state as after the last remove.
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}

		/// <summary>
		/// Called only from an add accessor while the lock is held, and only when m_ConnectionPoint
		/// is null.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint = null;
			// The fixed byte array builds the interface ID of the event interface whose connection
			// point is requested from the container.
			Guid eventsIid = new Guid(new byte[] { 48, 111, 109, 253, 105, 24, 251, 69, 180, 213, 30, 127, 54, 134, 89, 21 });
			((IConnectionPointContainer) m_wkConnectionPointContainer.Target).FindConnectionPoint(ref eventsIid, out connectionPoint);
			// The result of FindConnectionPoint becomes the shared connection point, and a fresh
			// empty list pairs with it, so both fields are set or cleared together.
			m_ConnectionPoint = (IConnectionPoint) connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Weak reference to the container passed to the constructor, read only in Init.
		/// </summary>
		private WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// Sink helpers currently advised, one per added handler, in the order they were added. It
		/// is null whenever m_ConnectionPoint is null.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Connection point shared by every event. It is null until the first add, and null again
		/// after the last remove or Cleanup.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;
	}
}
