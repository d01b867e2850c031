/*
 * Connects .NET event subscriptions to a COM connection point: each handler added to one of the
 * events becomes its own sink helper, advised on the connection point and kept in a shared list
 * with the cookie that Advise returned. Init looks up the connection point lazily, from a
 * container that the provider holds only through a weak reference. The connection point is
 * released and the list set to null when the last helper of any event is removed, or when Dispose
 * or the finalizer runs Cleanup. All of these paths lock the provider instance, so they see the
 * two fields change together. The file also declares public enums of named codes and options.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
namespace Interop.TerritoryDesign
{

	// Event interface wrapper (sinks into events)
    internal sealed partial class ITDEngineEvents_EventProvider : ITDEngineEvents_Event, IDisposable
	{
         // weak reference to the COM connection point container
         private System.WeakReference m_wkConnectionPointContainer;

         // List of event sink helpers
         private System.Collections.ArrayList m_aEventSinkHelpers;

         // cached IConnectionPoint for the event provider's outgoing interface.
         private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Called from the add accessors, under their lock, when no connection point is cached. It
		/// reads the container through the weak reference, so the container object must still be
		/// alive at the first subscription, because the provider itself does not keep it alive.
		/// Running again after a release gives a fresh connection point and an empty helper list.
		/// </summary>
		private void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
			// The fixed GUID names the outgoing interface whose connection point is wanted. It is
			// held in a local because FindConnectionPoint takes it by reference.
			System.Guid g = new System.Guid("C7920813-323E-41C3-880D-C4D7290DE58F");
			((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref g, out pConnectionPoint);
			// The connection point and the helper list are created together and cleared together;
			// the add accessors rely on both being non-null after Init.
			m_ConnectionPoint = pConnectionPoint;
			// A new empty list replaces any earlier one, so helpers from before a release are
			// never carried over.
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Custom add and remove accessors take the place of a stored delegate. The class keeps no
		/// multicast delegate for this event, and each subscribed handler is a separate COM
		/// connection with its own helper and cookie.
		/// </summary>
		public event ITDEngineEvents_GetAlignmentLayerNameEventHandler GetAlignmentLayerName
		{
			add
			{
                // Locking the provider serializes this accessor with the other add and remove
                // accessors and with Cleanup. Because of this, two first subscribers cannot both
                // see a null connection point and run Init at the same time.
                lock (this)
                {
                    // The connection point is null before the first subscription, and again after
                    // the last removal or after Cleanup. In either case the next add resolves it
                    // anew.
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    // Advise hands the helper to the COM source as a sink and returns the cookie
                    // that identifies this connection. If it throws, the helper is never added to
                    // the list, so no cookie is recorded for a connection that was not made.
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    // The cookie is kept on the helper because Unadvise needs it, both in the
                    // remove accessors and in Cleanup.
                    sinkHelper.m_dwCookie = cookie;
                    // A helper carries only the delegate for the event it was created for; its other
                    // delegate fields stay null, which the remove accessors check before comparing.
                    sinkHelper.m_GetAlignmentLayerNameDelegate = value;
                    // The list keeps subscription order, and that is the order in which remove
                    // scans it.
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			// Removes at most one subscription per call: the first helper, in subscription order,
			// whose delegate for this event equals the handler passed in.
			remove
			{
                lock (this)
                {
                    // The list is null before any subscription and after the connection point was
                    // released, so removing a handler then is a silent no-op.
                    if (m_aEventSinkHelpers == null)
                        return;

                    // The count is read before any removal and has two uses. It bounds the loop,
                    // which is safe because the loop breaks right after RemoveAt, and it feeds the
                    // test below for whether this was the last helper.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Delegate equality compares target and method, so the handler passed here
                        // need not be the same delegate instance that was added. If one handler
                        // was added twice there are two helpers and two cookies, and each remove
                        // call detaches one of them.
                        if ((sinkHelper.m_GetAlignmentLayerNameDelegate != null) && (sinkHelper.m_GetAlignmentLayerNameDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvising with the cookie that Advise returned for this helper
                            // stops the source from calling it.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Count is the size of the shared list before removal, across all
                            // events. With one OnSaved handler and two GetSeedPointsName handlers,
                            // count here is 3 and the connection point stays. It is released only
                            // when a removal starts from a count of 1.
                            if (count <= 1)
                            {
                                // Releasing the runtime callable wrapper drops this provider's
                                // hold on the connection point. Because the field is set to null
                                // next, the next add for any event calls Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                // Clearing the list together with the connection point keeps the
                                // pair in step: later removes return early, and the next add
                                // rebuilds both.
                                m_aEventSinkHelpers = null;
                            }
                            // Stopping after the first match keeps the loop from indexing past the
                            // shortened list, since count was not decremented.
                            break;
                        }
                    }
                }
            }
		}
        /// <summary>
        /// Same pattern as the other add accessors: one Advise and one helper per subscription, with
        /// Init on first use.
        /// </summary>
        public event ITDEngineEvents_GetImportVarsTableNameEventHandler GetImportVarsTableName
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_GetImportVarsTableNameDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			// Same pattern as the other remove accessors; releases the connection point when the last
			// helper of any event is removed.
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_GetImportVarsTableNameDelegate != null) && (sinkHelper.m_GetImportVarsTableNameDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        /// <summary>
        /// Handlers for this event share the one connection point and helper list with the other
        /// events here, so a first subscription to this event alone is enough to trigger Init.
        /// </summary>
        public event ITDEngineEvents_GetSeedPointsNameEventHandler GetSeedPointsName
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_GetSeedPointsNameDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			// Removing a seed-points handler that was never added, or was already removed, scans
			// the whole list, finds no match and leaves everything unchanged.
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    // The list mixes helpers of all events, so this scan passes over helpers made
                    // for other events. Its cost grows with the total number of subscriptions, not
                    // only with this event's.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_GetSeedPointsNameDelegate != null) && (sinkHelper.m_GetSeedPointsNameDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_GetBarriersNameEventHandler GetBarriersName
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    // Each add makes its own Advise call, so three handlers on this event mean
                    // three connections and three cookies on the source, not one shared
                    // connection.
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_GetBarriersNameDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_GetBarriersNameDelegate != null) && (sinkHelper.m_GetBarriersNameDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // A remove for this event releases the connection point only when its
                            // handler was the sole remaining subscription of any event.
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_GetDatasourceNameEventHandler GetDatasourceName
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    // Adding a null handler still advises and stores a helper whose field for this
                    // event is null. No remove call can match that helper, so it stays connected
                    // until Cleanup.
                    sinkHelper.m_GetDatasourceNameDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // If value is null, no helper matches, because Equals on a stored delegate
                        // returns false for null, and nothing changes.
                        if ((sinkHelper.m_GetDatasourceNameDelegate != null) && (sinkHelper.m_GetDatasourceNameDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_GetTerritoryNetworkIndexPathEventHandler GetTerritoryNetworkIndexPath
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    // The lock is held across Advise, so another thread that adds or removes a
                    // handler on this provider waits until this add finishes.
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_GetTerritoryNetworkIndexPathDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_GetTerritoryNetworkIndexPathDelegate != null) && (sinkHelper.m_GetTerritoryNetworkIndexPathDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        /// <summary>
        /// Same pattern as the other add accessors, for the saving event.
        /// </summary>
        public event ITDEngineEvents_OnSavingEventHandler OnSaving
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnSavingDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			// Same pattern as the other remove accessors, for the saving event.
			remove
			{
                // Cleanup takes the same lock, so a removal cannot interleave with Dispose or the
                // finalizer unadvising the same cookies.
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_OnSavingDelegate != null) && (sinkHelper.m_OnSavingDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_OnSavedEventHandler OnSaved
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnSavedDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			// Handlers can be removed in any order, because the list is searched on each call
			// instead of relying on an index stored at add time.
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_OnSavedDelegate != null) && (sinkHelper.m_OnSavedDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_OnTDLayerContentsChangedEventHandler OnTDLayerContentsChanged
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnTDLayerContentsChangedDelegate = value;
                    // Helpers are only appended, so the index found during a scan refers to the
                    // same helper until RemoveAt shifts the later ones down.
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_OnTDLayerContentsChangedDelegate != null) && (sinkHelper.m_OnTDLayerContentsChangedDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_OnShowTDLayerPropertySheetEventHandler OnShowTDLayerPropertySheet
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnShowTDLayerPropertySheetDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_OnShowTDLayerPropertySheetDelegate != null) && (sinkHelper.m_OnShowTDLayerPropertySheetDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Example: after Init, one handler is added here and one to OnSaved.
                            // Removing this one sees count 2 and keeps the connection point;
                            // removing the OnSaved one afterwards sees count 1 and releases it.
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_OnShowTDLevelPropertySheetEventHandler OnShowTDLevelPropertySheet
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnShowTDLevelPropertySheetDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_OnShowTDLevelPropertySheetDelegate != null) && (sinkHelper.m_OnShowTDLevelPropertySheetDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_OnGetLevelToolTipTextEventHandler OnGetLevelToolTipText
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnGetLevelToolTipTextDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_OnGetLevelToolTipTextDelegate != null) && (sinkHelper.m_OnGetLevelToolTipTextDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_OnBuildTerritoryIndexRequestEventHandler OnBuildTerritoryIndexRequest
        {
            add
			{
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnBuildTerritoryIndexRequestDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_OnBuildTerritoryIndexRequestDelegate != null) && (sinkHelper.m_OnBuildTerritoryIndexRequestDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
        public event ITDEngineEvents_OnImportChargeableDataEventHandler OnImportChargeableData
        {
            add
			{
                lock (this)
                {
                    // A first subscription that arrives after Dispose finds the connection point
                    // null and runs Init again, so the provider connects anew as long as the
                    // container can still be reached.
                    if (m_ConnectionPoint == null)
                        Init();
                    int cookie = 0;
                    ITDEngineEvents_SinkHelper sinkHelper = new ITDEngineEvents_SinkHelper();
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnImportChargeableDataDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
			}
			remove
			{
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ITDEngineEvents_SinkHelper sinkHelper = (ITDEngineEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((sinkHelper.m_OnImportChargeableDataDelegate != null) && (sinkHelper.m_OnImportChargeableDataDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
		}
		/// <summary>
		/// Takes the source object and casts it to IConnectionPointContainer. For a COM object,
		/// that cast queries the interface and throws InvalidCastException if the interface is not
		/// supported. No connection is made here; that waits for the first handler.
		/// </summary>
		public ITDEngineEvents_EventProvider(object cp)
		{
			// The weak reference, created without resurrection tracking, lets the container be
			// collected while the provider is still alive. Init later reads Target and needs the
			// container to still be there.
			m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)cp, false);
		}

		/// <summary>
		/// Runs the cleanup of the finalizer directly, then suppresses finalization so that cleanup
		/// does not run a second time during collection.
		/// </summary>
		public void Dispose()
		{
			Cleanup();
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs Cleanup when the object is collected without Dispose having been called. It takes
		/// the same lock as the accessors.
		/// </summary>
		~ITDEngineEvents_EventProvider()
		{
			Cleanup();
		}

		/// <summary>
		/// Unadvises every sink still connected and releases the connection point. Errors are
		/// ignored, because the source may already be gone when this runs from the finalizer.
		/// </summary>
		private void Cleanup()
		{
			lock (this)
			{
				// Returning here when nothing is connected makes repeated Dispose calls do
				// nothing.
				if (m_ConnectionPoint == null)
					return;
				try
				{
					// Each remaining helper, whatever its event, is unadvised with its own cookie
					// before the connection point itself is released. If an Unadvise throws, the
					// rest of the loop and the release are skipped, but the fields are still
					// cleared below.
					foreach (ITDEngineEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
				}
				catch (System.Exception)
				{
				}
				// Both fields are cleared even when the calls above failed. This keeps them in
				// step and lets a later add start over through Init.
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}

	/// <summary>
	/// Named numeric codes. A value converted to this type that matches no member is kept as an
	/// unnamed value, not rejected. Unlike the enums below, this one carries no Guid attribute.
	/// </summary>
	public enum ETDEngineErrorCodes
	{
		E_TD_OUTOFEXTENT = -2147209216,
		E_TD_NOTHINGTOBALANCE = -2147209215,
		E_TD_CTL_NOTHINGTOCREATE = -2147209214,
		E_TD_CT_ISSUE = -2147209213,
		/// <summary>
		/// No member has the value that lies between E_TD_CT_ISSUE and this one; the other failure
		/// members step by one.
		/// </summary>
		E_TD_OVERLAPPED_TERRS = -2147209211,
		E_TD_TI_INVALID_FC = -2147209210,
		E_TD_TERRITORY_LOCKED = -2147209209,
		E_TD_SELECTION_MODE_ACTIVE = -2147209208,
		E_TD_FIELD_NOT_FOUND = -2147209207,
		S_TD_RESTRICTED_TERR = 274442,
		S_TD_IMPORT_ISSUE = 274443,
		/// <summary>
		/// This value is three past E_TD_FIELD_NOT_FOUND, which leaves the two values in between
		/// unnamed.
		/// </summary>
		esriTDEngineErrorCodesLast = -2147209204,
	}

	/// <summary>
	/// The Guid attribute gives the enum type a fixed identity, readable through Type.GUID, instead
	/// of one generated from the type.
	/// </summary>
	[Guid("610563FE-51DA-48A6-90DA-AF86401E1A22")]
	public enum ETDExtentRelationshipTypes
	{
		esriTDIntersect = 0,
		esriTDContain = 1,
		esriTDContainCentroid = 2,
		/// <summary>
		/// The Last value, 3, equals the number of members before it, which run from 0 without
		/// gaps.
		/// </summary>
		esriTDExtentRelationshipTypesLast = 3,
	}

	[Guid("C21FB802-EA80-48FA-8B53-B6CCAE67F2DB")]
	public enum ETDDriveTimeUnits
	{
		esriTDDriveTimeUnits_Seconds = 0,
		esriTDDriveTimeUnits_Minutes = 1,
		esriTDDriveTimeUnits_Hours = 2,
		esriTDDriveTimeUnits_Days = 3,
		/// <summary>
		/// As in the enum above, the Last value, 4, is one past the highest unit, Days at 3, and
		/// equals the unit count.
		/// </summary>
		esriTDDriveTimeUnitsLast = 4,
	}

	[Guid("CEFC80A5-AC0E-4349-80FE-688FC7B8F5F5")]
	public enum ETDDistanceTypes
	{
		/// <summary>
		/// Numbering starts at 1, so the default value of this enum, 0, matches no member.
		/// </summary>
		esriTDDistance = 1,
		esriTDTime = 2,
		/// <summary>
		/// Here the Last value, 3, is one past the highest member but not the member count, because
		/// the two members start at 1.
		/// </summary>
		esriTDDistanceTypesLast = 3,
	}

	[Guid("1C47B24D-2BAD-43FE-AEBC-3FF1FFD00527")]
	public enum ETDClusteringResultOptions
	{
		esriTDAllClusterPointsAsCenter = 0,
		esriTDClusterGeometricCenter = 1,
		esriTDMostWeightedPoint = 2,
		esriTDNearestToClusterGeometricCenter = 3,
		/// <summary>
		/// The four options run from 0 to 3 without gaps, so Last at 4 equals their count.
		/// </summary>
		esriTDClusteringResultOptionsLast = 4,
	}
}
