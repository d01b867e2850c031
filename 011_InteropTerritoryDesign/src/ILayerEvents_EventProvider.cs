/*
 * Connects .NET event handlers to a COM connection point and routes COM callbacks back to
 * delegates. The provider holds its event source only through a weak reference. On the first
 * subscription it finds the connection point, then advises one sink helper per added handler and
 * keeps that helper's cookie. Removing the last handler, or calling Cleanup through Dispose or the
 * finalizer, unadvises the sinks and releases the connection point, and the lock on the instance
 * keeps these steps in order. The engine sink helper forwards each callback to its delegate field,
 * or returns the type's default when that field is null.
 */
namespace Interop.TerritoryDesign
{
    internal sealed partial class ILayerEvents_EventProvider : ILayerEvents_Event, System.IDisposable
    {
        /// <summary>
        /// The source is held weakly, so the provider does not keep it alive; false makes it a
        /// short weak reference that does not track resurrection.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one helper per add, in subscription order; it is null before Init and again after
        /// the last removal or Cleanup.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected, and add uses that as the signal to run Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            // Interface ID of the outgoing event interface, built from bytes in the layout Guid's
            // byte-array constructor expects.
            System.Guid eventsIid = new System.Guid(new byte[] { 178, 38, 164, 189, 146, 166, 210, 17, 163, 0, 8, 0, 9, 182, 242, 43 });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref eventsIid, out tmp);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)tmp;
            // A fresh list on each Init means a reconnect after full release starts with no stale
            // helpers.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public event ILayerEvents_VisibilityChangedEventHandler VisibilityChanged
        {
            add
            {
                ILayerEvents_SinkHelper typedSinkHelper;

                // Locking keeps Init to one run and keeps the list and cookies consistent with
                // concurrent remove and Cleanup calls.
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    // Each add gets its own helper even for a delegate already added, so adding
                    // one handler twice advises twice and needs two removes.
                    typedSinkHelper = new ILayerEvents_SinkHelper();
                    int cookie = 0;
                    // Advise registers the helper with the source and returns the cookie that
                    // Unadvise later needs to drop this exact subscription.
                    m_ConnectionPoint.Advise(typedSinkHelper, out cookie);
                    typedSinkHelper.m_dwCookie = cookie;
                    typedSinkHelper.m_VisibilityChangedDelegate = value;
                    m_aEventSinkHelpers.Add(typedSinkHelper);
                }
            }
            remove
            {
                int index, count;
                ILayerEvents_SinkHelper eventSinkHelper;

                lock (this)
                {
                    // A null list means nothing is subscribed, so removing an unknown handler is a
                    // no-op.
                    if (m_aEventSinkHelpers != null)
                    {
                        count = m_aEventSinkHelpers.Count;
                        for (index = 0; index < count; index++)
                        {
                            eventSinkHelper = (ILayerEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Delegate Equals compares target and method, so a new delegate over
                            // the same method and object matches the stored one.
                            if ((eventSinkHelper.m_VisibilityChangedDelegate != null) && (eventSinkHelper.m_VisibilityChangedDelegate.Equals(value) == true))
                            {
                                // Only the first match is removed; the loop exits right after
                                // RemoveAt, so the shifted indices are never read.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                // The count was read before RemoveAt, so 1 means the list is now
                                // empty; with two helpers, the count is 2 and the connection
                                // stays.
                                if (count != 1)
                                    break;
                                // Releasing the connection point and clearing both fields returns
                                // the provider to its starting state, so the next add runs Init
                                // again through the weak reference.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        public ILayerEvents_EventProvider(object connectionPointContainer)
        {
            // The cast makes a source without IConnectionPointContainer fail here with
            // InvalidCastException, at construction rather than at first subscription.
            m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)connectionPointContainer, false);
        }

        public void Dispose()
        {
            // Runs the cleanup of the finalizer at once, and SuppressFinalize stops it from running
            // a second time on collection.
            Cleanup();
            System.GC.SuppressFinalize(this);
        }

        ~ILayerEvents_EventProvider()
        {
            // This runs on the finalizer thread, where exceptions must not escape, which is why
            // Cleanup swallows them.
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
                // Returning on null makes Cleanup idempotent, so a finalizer after Dispose, or
                // after the last removal, releases nothing twice.
                if (m_ConnectionPoint == null)
                    return;
                try
                {
                    // An exception from any Unadvise skips the remaining sinks and the release,
                    // but the fields below are cleared either way.
                    foreach (ILayerEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (System.Exception)
                {
                }
                // These assignments sit outside the try block, so the provider ends disconnected
                // even when a COM call failed.
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }


    /// <summary>
    /// FHidden hides the type in type library browsers, and ClassInterfaceType.None exposes to COM
    /// only the interfaces the class implements.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class ITDEngineEvents_SinkHelper : ITDEngineEvents
    {
        /// <summary>
        /// Each field backs one callback; a null field makes that callback return its type's
        /// default or do nothing.
        /// </summary>
        public ITDEngineEvents_GetAlignmentLayerNameEventHandler m_GetAlignmentLayerNameDelegate;
        public ITDEngineEvents_GetImportVarsTableNameEventHandler m_GetImportVarsTableNameDelegate;
        public ITDEngineEvents_GetSeedPointsNameEventHandler m_GetSeedPointsNameDelegate;
        public ITDEngineEvents_GetBarriersNameEventHandler m_GetBarriersNameDelegate;
        public ITDEngineEvents_GetDatasourceNameEventHandler m_GetDatasourceNameDelegate;
        public ITDEngineEvents_GetTerritoryNetworkIndexPathEventHandler m_GetTerritoryNetworkIndexPathDelegate;
        public ITDEngineEvents_OnSavingEventHandler m_OnSavingDelegate;
        public ITDEngineEvents_OnSavedEventHandler m_OnSavedDelegate;
        public ITDEngineEvents_OnTDLayerContentsChangedEventHandler m_OnTDLayerContentsChangedDelegate;
        public ITDEngineEvents_OnShowTDLayerPropertySheetEventHandler m_OnShowTDLayerPropertySheetDelegate;
        public ITDEngineEvents_OnShowTDLevelPropertySheetEventHandler m_OnShowTDLevelPropertySheetDelegate;
        public ITDEngineEvents_OnGetLevelToolTipTextEventHandler m_OnGetLevelToolTipTextDelegate;
        public ITDEngineEvents_OnBuildTerritoryIndexRequestEventHandler m_OnBuildTerritoryIndexRequestDelegate;
        public ITDEngineEvents_OnImportChargeableDataEventHandler m_OnImportChargeableDataDelegate;

        /// <summary>
        /// Cookie from Advise, kept so the owner can unadvise this sink; it is 0 until set.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// The name callbacks return whatever the handler returns, so with no handler the source
        /// receives null instead of a replacement name.
        /// </summary>
        public ESRI.ArcGIS.esriSystem.IName GetAlignmentLayerName(ITDLayer layer, ESRI.ArcGIS.esriSystem.IName currentName)
        {
            if (m_GetAlignmentLayerNameDelegate != null)
            {
                return (ESRI.ArcGIS.esriSystem.IName)m_GetAlignmentLayerNameDelegate(layer, currentName);
            }
            else
            {
                return default(ESRI.ArcGIS.esriSystem.IName);
            }
        }

        public ESRI.ArcGIS.esriSystem.IName GetImportVarsTableName(ITDLayer layer, ESRI.ArcGIS.esriSystem.IName currentName)
        {
            if (m_GetImportVarsTableNameDelegate != null)
            {
                return (ESRI.ArcGIS.esriSystem.IName)m_GetImportVarsTableNameDelegate(layer, currentName);
            }
            else
            {
                return default(ESRI.ArcGIS.esriSystem.IName);
            }
        }

        public ESRI.ArcGIS.esriSystem.IName GetSeedPointsName(ESRI.ArcGIS.esriSystem.IName currentName)
        {
            if (m_GetSeedPointsNameDelegate != null)
            {
                return (ESRI.ArcGIS.esriSystem.IName)m_GetSeedPointsNameDelegate(currentName);
            }
            else
            {
                return default(ESRI.ArcGIS.esriSystem.IName);
            }
        }

        public ESRI.ArcGIS.esriSystem.IName GetBarriersName(ESRI.ArcGIS.esriSystem.IName currentName)
        {
            if (m_GetBarriersNameDelegate != null)
            {
                return (ESRI.ArcGIS.esriSystem.IName)m_GetBarriersNameDelegate(currentName);
            }
            else
            {
                return default(ESRI.ArcGIS.esriSystem.IName);
            }
        }

        public ESRI.ArcGIS.esriSystem.IName GetDatasourceName(ITDLayer layer, ESRI.ArcGIS.esriSystem.IName currentName)
        {
            if (m_GetDatasourceNameDelegate != null)
            {
                return (ESRI.ArcGIS.esriSystem.IName)m_GetDatasourceNameDelegate(layer, currentName);
            }
            else
            {
                return default(ESRI.ArcGIS.esriSystem.IName);
            }
        }

        /// <summary>
        /// With no handler this returns null, not currentPath.
        /// </summary>
        public string GetTerritoryNetworkIndexPath(ITDLayer layer, string currentPath)
        {
            if (m_GetTerritoryNetworkIndexPathDelegate != null)
            {
                return (string)m_GetTerritoryNetworkIndexPathDelegate(layer, currentPath);
            }
            else
            {
                return default(string);
            }
        }

        /// <summary>
        /// Void callbacks with no handler simply return, so the source sees no effect.
        /// </summary>
        public void OnSaving(ITDLayer layer)
        {
            if (m_OnSavingDelegate != null)
            {
                m_OnSavingDelegate(layer);
            }
        }

        public void OnSaved(ITDLayer layer)
        {
            if (m_OnSavedDelegate != null)
            {
                m_OnSavedDelegate(layer);
            }
        }

        public void OnTDLayerContentsChanged(ITDLayer layer)
        {
            if (m_OnTDLayerContentsChangedDelegate != null)
            {
                m_OnTDLayerContentsChangedDelegate(layer);
            }
        }

        /// <summary>
        /// With no handler this returns false.
        /// </summary>
        public bool OnShowTDLayerPropertySheet(ITDLayer layer)
        {
            if (m_OnShowTDLayerPropertySheetDelegate != null)
            {
                return (bool)m_OnShowTDLayerPropertySheetDelegate(layer);
            }
            else
            {
                return default(bool);
            }
        }

        public bool OnShowTDLevelPropertySheet(ITDLayer layer, int level)
        {
            if (m_OnShowTDLevelPropertySheetDelegate != null)
            {
                return (bool)m_OnShowTDLevelPropertySheetDelegate(layer, level);
            }
            else
            {
                return default(bool);
            }
        }

        /// <summary>
        /// The level, coordinates and scale reach the handler unchanged, and with no handler the
        /// tooltip text is null.
        /// </summary>
        public string OnGetLevelToolTipText(ITDLayer layer, int level, double x, double y, double scale)
        {
            if (m_OnGetLevelToolTipTextDelegate != null)
            {
                return (string)m_OnGetLevelToolTipTextDelegate(layer, level, x, y, scale);
            }
            else
            {
                return default(string);
            }
        }

        public void OnBuildTerritoryIndexRequest(ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass)
        {
            if (m_OnBuildTerritoryIndexRequestDelegate != null)
            {
                m_OnBuildTerritoryIndexRequestDelegate(featureClass);
            }
        }

        /// <summary>
        /// handled is passed by ref, so a value the handler sets flows back to the COM caller; with
        /// no handler it keeps the caller's value.
        /// </summary>
        public void OnImportChargeableData(string source, int level, object data, ref bool handled)
        {
            if (m_OnImportChargeableDataDelegate != null)
            {
                m_OnImportChargeableDataDelegate(source, level, data, ref handled);
            }
        }

        /// <summary>
        /// Being internal, only code in this assembly can create helpers; the explicit nulls and 0
        /// equal the field defaults.
        /// </summary>
        internal ITDEngineEvents_SinkHelper()
            : base()
        {
            m_dwCookie = 0;
            m_GetAlignmentLayerNameDelegate = null;
            m_GetImportVarsTableNameDelegate = null;
            m_GetSeedPointsNameDelegate = null;
            m_GetBarriersNameDelegate = null;
            m_GetDatasourceNameDelegate = null;
            m_GetTerritoryNetworkIndexPathDelegate = null;
            m_OnSavingDelegate = null;
            m_OnSavedDelegate = null;
            m_OnTDLayerContentsChangedDelegate = null;
            m_OnShowTDLayerPropertySheetDelegate = null;
            m_OnShowTDLevelPropertySheetDelegate = null;
            m_OnGetLevelToolTipTextDelegate = null;
            m_OnBuildTerritoryIndexRequestDelegate = null;
            m_OnImportChargeableDataDelegate = null;
        }
    }
}
