using System.Collections.Specialized;
using System.Windows;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Passes the CollectionChanged events of a collection to a listener that the collection does
    /// not keep alive (the weak event pattern; the manager of WindowsBase is not implemented under
    /// Mono). Once the listener is collected, the next event unsubscribes it.
    /// </summary>
    public static class CollectionChangedEventManager
    {
        public static void AddListener(INotifyCollectionChanged source, IWeakEventListener listener)
        {
            var reference = new System.WeakReference(listener);
            NotifyCollectionChangedEventHandler handler = null;
            handler = (sender, e) =>
            {
                var target = (IWeakEventListener)reference.Target;
                if (target == null)
                    source.CollectionChanged -= handler;
                else
                    target.ReceiveWeakEvent(typeof(CollectionChangedEventManager), sender, e);
            };
            source.CollectionChanged += handler;
        }
    }
}
