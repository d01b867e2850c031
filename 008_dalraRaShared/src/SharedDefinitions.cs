/*
 * Supplies standard field names with their lengths, and IndexedCollection, an ObservableCollection
 * that keeps a dictionary from each item's key to its position. That dictionary is kept in step
 * with every insert, remove, replace and clear, so lookups by key need no scan. Update opens a
 * scope during which changes are applied without notification and their events are queued.
 * Disposing the outermost scope replays the queue in order. Past 200 queued events, or after a
 * clear, the queue collapses to a single Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace dalraRa.Shared
{
    public abstract class StandardFieldNames
    {
        public const string GEOM_FIELD_NAME = "Shape";
        public const string GEOM_FIELD_ALIAS = "Geometry";

        public const string AREA_ID = "AREA_ID";
        public const int AREA_ID_FIELD_LENGTH = 20;

        public const string AREA_DESC = "AREA_DESC";
        public const int AREA_DESC_FIELD_LENGTH = 100;

        public const string DEMOG_ID = "DEMOG_ID";

        public const string NAME_FIELD = "NAME";

        public const string RING_ID = "RING";
        public const int RING_FIELD_LENGTH = 5;

        public const string RING_DEFN = "RING_DEFN";
        public const int RING_DEFN_FIELD_LENGTH = 20;
        public const int RING_DEFN_FIELD_PRECISION = 9;
        public const int RING_DEFN_FIELD_SCALE = 18;

        public const string STORE_ID = "STORE_ID";
        public const int STORE_ID_FIELD_LENGTH = 20;
        public const string STORE_NAME = "STORE_NAME";

        public const string STORE_DESCRIPTION = "ST_DESC";
        public const string TA_DESCRIPTION = "TA_DESC";
        public const string STORE_ADDR = "STORE_ADDR";
        public const string AREA_DESC2 = "AREA_DESC2";
        public const string AREA_DESC3 = "AREA_DESC3";

        public const string STORE_LAT = "STORE_LAT";
        public const string STORE_LONG = "STORE_LONG";
        public const string SITE_NAME = "SITE_NAME";
        public const string REGION_ID_FIELDNAME = "REGION_ID";
    }

    /// <summary>   
    /// Observable collection that also indexes its items by key.   
    /// Raises collection changed events so that it can be bound to gridviews.   
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TItem"></typeparam>
    public class IndexedCollection<TKey, TItem> : System.Collections.ObjectModel.ObservableCollection<TItem>
    {
        /// <summary>
        /// Example: 250 adds inside one Update queue 200 Add events; the 201st call swaps the queue
        /// for one Reset and the rest are dropped, so listeners get a single Reset.
        /// </summary>
        const int resetThreshold = 200;

        /// <summary>
        /// Maps each key to its current list position; if two items share a key, it holds only the
        /// position written last.
        /// </summary>
        Dictionary<TKey, int> m_index;
        System.Func<TItem, TKey> m_keySelector;
        /// <summary>
        /// Nesting depth of open Update scopes; events are raised directly only while it is 0.
        /// </summary>
        int m_updating;
        Queue<System.Collections.Specialized.NotifyCollectionChangedEventArgs> m_pendingEvents;

        public IndexedCollection(System.Func<TItem, TKey> keySelector)
        {
            m_index = new Dictionary<TKey, int>();
            m_keySelector = keySelector;
        }

        public IndexedCollection(System.Func<TItem, TKey> keySelector, IEqualityComparer<TKey> keyComparer)
        {
            m_index = new Dictionary<TKey, int>(keyComparer);
            m_keySelector = keySelector;
        }

        public IndexedCollection(System.Func<TItem, TKey> keySelector, IEqualityComparer<TKey> keyComparer, int capacity)
        {
            m_index = new Dictionary<TKey, int>(capacity, keyComparer);
            m_keySelector = keySelector;
        }

        public TItem this[TKey key]
        {
            // Throws if the key is absent or null, unlike TryGetValue and IndexOf.
            get { return base[m_index[key]]; }
        }

        public IDisposable Update()
        {
            // Each call must be matched by disposing the returned object; until the depth drops
            // back to 0, notifications stay queued.
            m_updating++;
            return new Updater(this);
        }

        void EndUpdate()
        {
            // Guarded so an extra Dispose cannot drive the depth below zero.
            if (m_updating > 0)
            {
                m_updating--;

                if (m_updating == 0 && m_pendingEvents != null)
                {
                    while (m_pendingEvents.Count > 0)
                        OnCollectionChanged(m_pendingEvents.Dequeue());

                    m_pendingEvents = null;
                }
            }
        }

        public int IndexOf(TKey key)
        {
            int idx;
            if (key != null && m_index.TryGetValue(key, out idx)) return idx;
            return -1;
        }

        protected override void ClearItems()
        {
            m_index.Clear();
            // While updating, Items is cleared directly to skip the notification, and any queued
            // events are replaced by one Reset since they no longer describe the list.
            if (m_updating == 0) base.ClearItems();
            else
            {
                EnqueueReset();
                Items.Clear();
            }
        }

        protected override void InsertItem(int index, TItem item)
        {
            // The key is recorded before the list changes; UpdateIndex then rewrites every later
            // position shifted by one, e.g. inserting at 1 in a list of 3 moves old items 1 and 2
            // to 2 and 3.
            AddIndexItem(index, item);
            if (m_updating == 0) base.InsertItem(index, item);
            else
            {
                EnqueueEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
                Items.Insert(index, item);
            }
            UpdateIndex(index + 1);
        }

        protected override void RemoveItem(int index)
        {
            var item = base[index];
            // The key must be dropped while the item is still at index, since RemoveIndexItem
            // reads it from the list.
            RemoveIndexItem(index);
            if (m_updating == 0) base.RemoveItem(index);
            else
            {
                EnqueueEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
                Items.RemoveAt(index);
            }
            // Later items each moved down one place, so their positions are rewritten from index
            // onward.
            UpdateIndex(index);
        }

        protected override void SetItem(int index, TItem item)
        {
            var oldItem = base[index];
            // A replace keeps positions, so only the old key is removed and the new one added,
            // with no shift afterwards.
            RemoveIndexItem(index);
            if (m_updating == 0) base.SetItem(index, item);
            else
            {
                EnqueueEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, oldItem, index));
                Items[index] = item;
            }
            AddIndexItem(index, item);
        }

        void EnqueueEvent(NotifyCollectionChangedEventArgs args)
        {
            if (m_pendingEvents == null) m_pendingEvents = new Queue<NotifyCollectionChangedEventArgs>();
            else
            {
                // Once a Reset is queued, further events add nothing because listeners reload the
                // whole list.
                if (m_pendingEvents.Peek().Action == NotifyCollectionChangedAction.Reset) return; // no need for another reset
                if (m_pendingEvents.Count >= resetThreshold) { EnqueueReset(); return; }
            }
            m_pendingEvents.Enqueue(args);
        }

        void EnqueueReset()
        {
            m_pendingEvents = new Queue<NotifyCollectionChangedEventArgs>(1);
            m_pendingEvents.Enqueue(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        void AddIndexItem(int index, TItem item)
        {
            m_index[m_keySelector(item)] = index;
        }

        void RemoveIndexItem(int index)
        {
            m_index.Remove(m_keySelector(base[index]));
        }

        void UpdateIndex(int startAt)
        {
            for (var i = startAt; i < Count; i++)
                m_index[m_keySelector(base[i])] = i;
        }

        public bool ContainsKey(TKey key)
        {
            if (key == null) return false;
            return m_index.ContainsKey(key);
        }
        
        public bool TryGetValue(TKey key, out TItem item)
        {
            int index;
            if (key != null && m_index.TryGetValue(key, out index))
            {
                item = base[index];
                return true;
            }
            item = default(TItem);
            return false;
        }

        class Updater : IDisposable
        {
            IndexedCollection<TKey, TItem> owner;

            public Updater(IndexedCollection<TKey, TItem> owner)
            {
                this.owner = owner;
            }

            public void Dispose()
            {
                owner.EndUpdate();
            }
        }
    }
}
