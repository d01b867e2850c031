/*
 * Receives the layer visibility callback as a COM event sink and passes the new visible flag to
 * the one stored delegate, ignoring the call when none is set; the cookie field starts at 0.
 */
using System.Runtime.InteropServices;

namespace Interop.TerritoryDesign {
   [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
   public sealed class ILayerEvents_SinkHelper : ESRI.ArcGIS.Carto.ILayerEvents  {
      public ILayerEvents_VisibilityChangedEventHandler m_VisibilityChangedDelegate;

      public int m_dwCookie;

      public void VisibilityChanged(bool visible) {
         if (m_VisibilityChangedDelegate != null) {
            m_VisibilityChangedDelegate(visible);
            return;
         }
      }

      internal ILayerEvents_SinkHelper() : base() {
         m_dwCookie = 0;
         m_VisibilityChangedDelegate = null;
      }
   }
}
