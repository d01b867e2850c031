/*
 * Bridges COM connection-point events from a territory-editing source to .NET delegates. The sink
 * helper implements the nine callbacks and forwards each to its matching delegate field when that
 * field is set. The event provider finds the connection point on the first subscription, then for
 * each handler added creates a fresh sink helper holding just that delegate, advises it and keeps
 * it, with its cookie, in a list. Removing the last remaining sink of any event, Dispose or the
 * finalizer unadvises and releases the connection point and clears the list, so a later add starts
 * over with Init.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ESRI.ArcGIS.esriSystem;

namespace Interop.TerritoryDesign {
   /// <summary>
   /// Exposes no class interface to COM, so the source sees the sink only through the events
   /// interface it implements; the type is also hidden from type-library browsers.
   /// </summary>
   [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
   public sealed class ITDEditTerritoriesEvents_SinkHelper : ITDEditTerritoriesEvents  {
      /// <summary>
      /// A helper made by the provider has exactly one of these nine delegates set and the rest
      /// null, so callbacks for the other events reach this helper and are ignored.
      /// </summary>
      public ITDEditTerritoriesEvents_LevelAddedEventHandler m_LevelAddedDelegate;
      public ITDEditTerritoriesEvents_LevelNameChangedEventHandler m_LevelNameChangedDelegate;
      public ITDEditTerritoriesEvents_LevelRemovedEventHandler m_LevelRemovedDelegate;
      public ITDEditTerritoriesEvents_TerritoriesAddedEventHandler m_TerritoriesAddedDelegate;
      public ITDEditTerritoriesEvents_TerritoriesDeletedEventHandler m_TerritoriesDeletedDelegate;
      public ITDEditTerritoriesEvents_TerritoryNamesChangedEventHandler m_TerritoryNamesChangedDelegate;
      public ITDEditTerritoriesEvents_TerritoriesContentChangedEventHandler m_TerritoriesContentChangedDelegate;
      public ITDEditTerritoriesEvents_AlignmentFeaturesAssignedEventHandler m_AlignmentFeaturesAssignedDelegate;
      public ITDEditTerritoriesEvents_AlignmentFeaturesRemovedEventHandler m_AlignmentFeaturesRemovedDelegate;

      /// <summary>
      /// Cookie from Advise for this sink, which the provider hands back to Unadvise to disconnect
      /// exactly this helper; it stays 0 until the provider stores it.
      /// </summary>
      public int m_dwCookie;

      /// <summary>
      /// Invokes the handler directly and returns to the source only after the handler completes.
      /// </summary>
      public void LevelAdded(ITDLayer layer, int level) {
         if (m_LevelAddedDelegate != null) {
            m_LevelAddedDelegate(layer, level);
            return;
         }
      }

      public void LevelNameChanged(ITDLayer layer, int level) {
         if (m_LevelNameChangedDelegate != null) {
            m_LevelNameChangedDelegate(layer, level);
            return;
         }
      }

      public void LevelRemoved(ITDLayer layer, int level) {
         if (m_LevelRemovedDelegate != null) {
            m_LevelRemovedDelegate(layer, level);
            return;
         }
      }

      /// <summary>
      /// The territories array is passed to the handler unchanged; this helper does not read it.
      /// </summary>
      public void TerritoriesAdded(ITDLayer layer, IArray territories) {
         if (m_TerritoriesAddedDelegate != null) {
            m_TerritoriesAddedDelegate(layer, territories);
            return;
         }
      }

      public void TerritoriesDeleted(ITDLayer layer, IArray territories) {
         if (m_TerritoriesDeletedDelegate != null) {
            m_TerritoriesDeletedDelegate(layer, territories);
            return;
         }
      }

      public void TerritoryNamesChanged(ITDLayer layer, IArray territories) {
         if (m_TerritoryNamesChangedDelegate != null) {
            m_TerritoryNamesChangedDelegate(layer, territories);
            return;
         }
      }

      /// <summary>
      /// Unlike the other territory callbacks, this one reports a level number rather than an array
      /// of territories.
      /// </summary>
      public void TerritoriesContentChanged(ITDLayer layer, int level) {
         if (m_TerritoriesContentChangedDelegate != null) {
            m_TerritoriesContentChangedDelegate(layer, level);
            return;
         }
      }

      /// <summary>
      /// The features array reaches the handler as received; with no delegate set the notification
      /// does nothing.
      /// </summary>
      public void AlignmentFeaturesAssigned(ITDLayer layer, IArray features) {
         if (m_AlignmentFeaturesAssignedDelegate != null) {
            m_AlignmentFeaturesAssignedDelegate(layer, features);
            return;
         }
      }

      public void AlignmentFeaturesRemoved(ITDLayer layer, IArray features) {
         if (m_AlignmentFeaturesRemovedDelegate != null) {
            m_AlignmentFeaturesRemovedDelegate(layer, features);
            return;
         }
      }

      /// <summary>
      /// Internal, so sinks are created only inside this assembly; the provider fills in one
      /// delegate and the Advise cookie after construction.
      /// </summary>
      internal ITDEditTerritoriesEvents_SinkHelper() : base() {
         m_dwCookie = 0;
         m_LevelAddedDelegate = null;
         m_LevelNameChangedDelegate = null;
         m_LevelRemovedDelegate = null;
         m_TerritoriesAddedDelegate = null;
         m_TerritoriesDeletedDelegate = null;
         m_TerritoryNamesChangedDelegate = null;
         m_TerritoriesContentChangedDelegate = null;
         m_AlignmentFeaturesAssignedDelegate = null;
         m_AlignmentFeaturesRemovedDelegate = null;
      }
   }

   internal sealed partial class ITDEditTerritoriesEvents_EventProvider : ITDEditTerritoriesEvents_Event, IDisposable {
      /// <summary>
      /// Weak, so the provider does not keep the event source alive; Init reads its Target to reach
      /// the container.
      /// </summary>
      private System.WeakReference m_wkConnectionPointContainer;
      /// <summary>
      /// Null before the first add and again after the last sink is removed or Cleanup runs; each
      /// add tests it to decide whether Init is needed.
      /// </summary>
      private IConnectionPoint m_ConnectionPoint;
      /// <summary>
      /// Advised sink helpers for all nine events, in the order added; its count decides when the
      /// connection point is released.
      /// </summary>
      private ArrayList m_aEventSinkHelpers;

      /// <summary>
      /// Called under the lock only while m_ConnectionPoint is null, so it runs again after a full
      /// release and starts an empty sink list.
      /// </summary>
      private void Init() {
         IConnectionPoint connPoint = null;
         // The byte array builds the Guid that FindConnectionPoint uses to select which outgoing
         // interface to connect to.
         Guid METHOD_GUID = new Guid(new byte[] { 0x6f, 0x3b, 0xa6, 0xf3, 0x7f, 0x71, 0xe5, 0x44, 0x81, 0x52, 0x2f, 0xb4, 0xee, 0xcc, 0x5, 0xca });
         ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref METHOD_GUID, out connPoint);
         // Stored only after the lookup returns; if FindConnectionPoint throws, the field stays
         // null and the next add tries Init again.
         m_ConnectionPoint = connPoint;
         m_aEventSinkHelpers = new ArrayList();
      }

      /// <summary>
      /// Each add makes its own sink and COM connection, so adding the same handler twice advises
      /// twice and the source calls it twice per event.
      /// </summary>
      public event ITDEditTerritoriesEvents_LevelAddedEventHandler LevelAdded {
         add {
            // Locking the provider serializes add, remove and Cleanup, so the connection point and
            // list are set up once per release cycle and changed by one thread at a time.
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               // The helper enters the list only after Advise succeeds; if Advise throws, nothing
               // is recorded for this handler.
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               // The delegate is set after Advise, so a callback arriving in between would find it
               // null and be ignored.
               ESHelper.m_LevelAddedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         // Looks for the first sink whose LevelAdded delegate equals the handler; sinks made for
         // other events have this field null and are skipped. With no match, or with no list yet,
         // nothing changes.
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               // Taken before removing, so a count of 1 means the matched sink was the last of any
               // event. Example: with two sinks, the first removal sees 2 and keeps the connection
               // point; the second sees 1 and releases it.
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_LevelAddedDelegate != null) && (ESHelper.m_LevelAddedDelegate.Equals(value))) {
                     // The loop breaks right after this removal, so shifting the later entries
                     // down does not cause any to be skipped or read twice.
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     // With other sinks left the connection stays open for them; otherwise the
                     // block below releases it and nulls both fields, so the next add runs Init
                     // again.
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// Same add and remove pattern as LevelAdded, compared on the LevelNameChanged delegate only,
      /// so a handler cannot be removed through a different event than the one it was added to.
      /// </summary>
      public event ITDEditTerritoriesEvents_LevelNameChangedEventHandler LevelNameChanged {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_LevelNameChangedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_LevelNameChangedDelegate != null) && (ESHelper.m_LevelNameChangedDelegate.Equals(value))) {
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// Same pattern keyed on m_LevelRemovedDelegate; since all sinks share one connection point,
      /// removing the last LevelRemoved handler releases it only if no sink for another event
      /// remains.
      /// </summary>
      public event ITDEditTerritoriesEvents_LevelRemovedEventHandler LevelRemoved {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_LevelRemovedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_LevelRemovedDelegate != null) && (ESHelper.m_LevelRemovedDelegate.Equals(value))) {
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// Same pattern for TerritoriesAdded; each added handler gets its own cookie, and that cookie
      /// is what remove passes to Unadvise.
      /// </summary>
      public event ITDEditTerritoriesEvents_TerritoriesAddedEventHandler TerritoriesAdded {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_TerritoriesAddedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_TerritoriesAddedDelegate != null) && (ESHelper.m_TerritoriesAddedDelegate.Equals(value))) {
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// Same pattern for TerritoriesDeleted; the remove walk stops at the first equal delegate, so
      /// a handler added twice needs two removes.
      /// </summary>
      public event ITDEditTerritoriesEvents_TerritoriesDeletedEventHandler TerritoriesDeleted {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_TerritoriesDeletedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_TerritoriesDeletedDelegate != null) && (ESHelper.m_TerritoriesDeletedDelegate.Equals(value))) {
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// Same pattern for TerritoryNamesChanged; delegate equality compares target and method, so a
      /// separately built delegate for the same method and instance still matches on remove.
      /// </summary>
      public event ITDEditTerritoriesEvents_TerritoryNamesChangedEventHandler TerritoryNamesChanged {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_TerritoryNamesChangedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_TerritoryNamesChangedDelegate != null) && (ESHelper.m_TerritoryNamesChangedDelegate.Equals(value))) {
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// Same pattern for TerritoriesContentChanged; removing a handler that was never added leaves
      /// the list and connection untouched.
      /// </summary>
      public event ITDEditTerritoriesEvents_TerritoriesContentChangedEventHandler TerritoriesContentChanged {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_TerritoriesContentChangedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_TerritoriesContentChangedDelegate != null) && (ESHelper.m_TerritoriesContentChangedDelegate.Equals(value))) {
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// AlignmentFeaturesAssigned follows the same add and remove pattern, keyed on its own
      /// delegate field.
      /// </summary>
      public event ITDEditTerritoriesEvents_AlignmentFeaturesAssignedEventHandler AlignmentFeaturesAssigned {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_AlignmentFeaturesAssignedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_AlignmentFeaturesAssignedDelegate != null) && (ESHelper.m_AlignmentFeaturesAssignedDelegate.Equals(value))) {
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// Last of the nine events, same pattern keyed on m_AlignmentFeaturesRemovedDelegate.
      /// </summary>
      public event ITDEditTerritoriesEvents_AlignmentFeaturesRemovedEventHandler AlignmentFeaturesRemoved {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDEditTerritoriesEvents_SinkHelper ESHelper = new ITDEditTerritoriesEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_AlignmentFeaturesRemovedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDEditTerritoriesEvents_SinkHelper ESHelper = (ITDEditTerritoriesEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_AlignmentFeaturesRemovedDelegate != null) && (ESHelper.m_AlignmentFeaturesRemovedDelegate.Equals(value))) {
                     m_aEventSinkHelpers.RemoveAt(index);
                     m_ConnectionPoint.Unadvise(ESHelper.m_dwCookie);
                     if (count > 1) break;
                     {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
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
      /// The argument is cast at once, so a source that does not implement
      /// IConnectionPointContainer fails here with InvalidCastException; no connection is made
      /// until a handler is added.
      /// </summary>
      public ITDEditTerritoriesEvents_EventProvider(object pCPC) {
         m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)pCPC, false);
      }

      /// <summary>
      /// Disconnects every sink now and suppresses the finalizer; a second call finds
      /// m_ConnectionPoint null and returns.
      /// </summary>
      public void Dispose() {
		   Cleanup();
		   System.GC.SuppressFinalize(this);
	   }

      /// <summary>
      /// Runs only when Dispose was not called, because Dispose suppresses finalization; Cleanup
      /// still takes the lock and returns early if nothing is connected.
      /// </summary>
      ~ITDEditTerritoriesEvents_EventProvider() {
         Cleanup();
      }

      /// <summary>
      /// Unadvises every sink still connected and releases the connection point. Errors are
      /// ignored, because the source may already be gone when this runs from the finalizer.
      /// </summary>
      private void Cleanup() {
         lock (this) {
            // Nothing to release when no handler was ever added, when the last one was removed, or
            // after an earlier Cleanup.
            if (m_ConnectionPoint == null)
               return;
            try {
               // Unadvises by stored cookie; if one Unadvise throws, the remaining sinks and the
               // release are skipped and control goes to the empty catch.
               foreach (ITDEditTerritoriesEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                  m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
               Marshal.ReleaseComObject(m_ConnectionPoint);
            } catch (Exception) {
            }
            // Reset after the try so the provider ends up empty even when unadvising failed; a
            // later add would open a fresh connection through Init.
            m_ConnectionPoint = null;
            m_aEventSinkHelpers = null;
         }
      }
   }
}
