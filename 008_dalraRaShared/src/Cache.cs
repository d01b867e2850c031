using System;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.Shared
{
    /// <summary>
    /// Builds each value on first access and keeps it for the life of the instance; nothing is ever
    /// evicted.
    /// </summary>
    public class Cache<TKey, TValue>
    {
        public Cache(Func<TKey, TValue> createItemCallback)
        {
            this.createItemCallback = createItemCallback;
        }

        /// <summary>
        /// Gets the specified item from this cache. If the item
        /// is not in the cache, it is created using the creation
        /// function and added to the cache before being returned.
        /// </summary>
        /// <param name="key">The key of the item to get.</param>
        /// <returns>The item for the specified key.</returns>
        public TValue this[TKey key]
        {
            get
            {
                TValue item;
                if (!items.TryGetValue(key, out item))
                {
                    // The callback runs only on a miss. If it throws, nothing is stored, so the
                    // next access for that key tries again.
                    item = createItemCallback(key);
                    items.Add(key, item);
                }

                return item;
            }
        }

        private Func<TKey, TValue> createItemCallback;
        private Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
    }
}
