/*
 * Connects .NET delegates to a COM source's level-field notifications. The sink helper forwards
 * the field-added and field-removed callbacks to whichever of its two delegates is set. The event
 * provider looks up the connection point on first subscription, creates and advises one sink per
 * added handler and keeps the sinks with their cookies. Removing the last sink, Dispose or
 * finalization unadvises and releases the connection point, so a later add starts over.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Interop.TerritoryDesign {
   [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
   public sealed class ITDLevelFieldsEvents_SinkHelper : ITDLevelFieldsEvents  {
      /// <summary>
      /// Each sink the provider builds has only one of these two set; the other stays null and its
      /// callback is ignored.
      /// </summary>
      public ITDLevelFieldsEvents_FieldAddedEventHandler m_FieldAddedDelegate;
      public ITDLevelFieldsEvents_FieldRemovedEventHandler m_FieldRemovedDelegate;

      public int m_dwCookie;

      public void FieldAdded(ITDLayer layer, int level, string fieldName, ETDSummarizations summarizations) {
         if (m_FieldAddedDelegate != null) {
            m_FieldAddedDelegate(layer, level, fieldName, summarizations);
            return;
         }
      }

      /// <summary>
      /// Removal also reports the field alias, which the added callback does not carry.
      /// </summary>
      public void FieldRemoved(ITDLayer layer, int level, string fieldName, string fieldAlias, ETDSummarizations summarizations) {
         if (m_FieldRemovedDelegate != null) {
            m_FieldRemovedDelegate(layer, level, fieldName, fieldAlias, summarizations);
            return;
         }
      }

      internal ITDLevelFieldsEvents_SinkHelper() : base() {
         m_dwCookie = 0;
         m_FieldAddedDelegate = null;
         m_FieldRemovedDelegate = null;
      }
   }

   internal sealed partial class ITDLevelFieldsEvents_EventProvider : ITDLevelFieldsEvents_Event, IDisposable {
      /// <summary>
      /// Weak, so the provider does not keep the event source alive.
      /// </summary>
      private System.WeakReference m_wkConnectionPointContainer;
      private IConnectionPoint m_ConnectionPoint;
      /// <summary>
      /// Sinks for both events share this list, so its count covers both when deciding whether to
      /// release the connection point.
      /// </summary>
      private ArrayList m_aEventSinkHelpers;

      private void Init() {
         IConnectionPoint connPoint = null;
         // Builds the Guid used to select the connection point; this lookup runs only while
         // m_ConnectionPoint is null.
         Guid METHOD_GUID = new Guid(new byte[] { 0xf6, 0xd0, 0x55, 0x91, 0x49, 0xc, 0x20, 0x45, 0x9f, 0x62, 0x4c, 0xc, 0xe4, 0x14, 0x43, 0x62 });
         ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref METHOD_GUID, out connPoint);
         m_ConnectionPoint = connPoint;
         m_aEventSinkHelpers = new ArrayList();
      }

      /// <summary>
      /// Each add creates and advises a separate sink under the lock, so a handler added twice
      /// fires twice and needs two removes.
      /// </summary>
      public event ITDLevelFieldsEvents_FieldAddedEventHandler FieldAdded {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDLevelFieldsEvents_SinkHelper ESHelper = new ITDLevelFieldsEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_FieldAddedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               // Example: with one FieldAdded and one FieldRemoved sink, removing the FieldAdded
               // one sees count 2 and keeps the connection; removing the other then sees count 1,
               // releases it and nulls both fields.
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDLevelFieldsEvents_SinkHelper ESHelper = (ITDLevelFieldsEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_FieldAddedDelegate != null) && (ESHelper.m_FieldAddedDelegate.Equals(value))) {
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
      /// Same pattern as FieldAdded, compared on the FieldRemoved delegate only.
      /// </summary>
      public event ITDLevelFieldsEvents_FieldRemovedEventHandler FieldRemoved {
         add {
            lock (this) {
               if (m_ConnectionPoint == null) Init();
               ITDLevelFieldsEvents_SinkHelper ESHelper = new ITDLevelFieldsEvents_SinkHelper();
               int cookie = 0;
               m_ConnectionPoint.Advise(ESHelper, out cookie);
               ESHelper.m_dwCookie = cookie;
               ESHelper.m_FieldRemovedDelegate = value;
               m_aEventSinkHelpers.Add(ESHelper);
            }
         }
         remove {
            lock (this) {
               if (m_aEventSinkHelpers == null) return;
               int count = m_aEventSinkHelpers.Count;
               for (int index = 0; index < count; index++) {
                  ITDLevelFieldsEvents_SinkHelper ESHelper = (ITDLevelFieldsEvents_SinkHelper)m_aEventSinkHelpers[index];
                  if ((ESHelper.m_FieldRemovedDelegate != null) && (ESHelper.m_FieldRemovedDelegate.Equals(value))) {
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
      /// Keeps only a weak reference to the container; no COM connection exists until the first
      /// add.
      /// </summary>
      public ITDLevelFieldsEvents_EventProvider(object pCPC) {
         m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)pCPC, false);
      }

      /// <summary>
      /// Repeat calls return early in Cleanup because the connection point is already null.
      /// </summary>
      public void Dispose() {
		   Cleanup();
		   System.GC.SuppressFinalize(this);
	   }

      ~ITDLevelFieldsEvents_EventProvider() {
         Cleanup();
      }

      /// <summary>
      /// Unadvises every sink still connected and releases the connection point. Errors are
      /// ignored, because the source may already be gone when this runs from the finalizer.
      /// </summary>
      private void Cleanup() {
         lock (this) {
            if (m_ConnectionPoint == null)
               return;
            // The reset below runs even if an Unadvise or the release throws, leaving the provider
            // empty.
            try {
               foreach (ITDLevelFieldsEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                  m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
               Marshal.ReleaseComObject(m_ConnectionPoint);
            } catch (Exception) {
            }
            m_ConnectionPoint = null;
            m_aEventSinkHelpers = null;
         }
      }
   }
}
