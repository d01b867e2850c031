/*
 * Keeps meta elements in list order and lets callers find, replace, remove and enumerate them by
 * name as well. Every name-based member goes through IndexOf, a linear scan that uses the
 * collection's comparer, so its cost grows with Count. List inserts and the name indexer's add
 * path reach InsertItem, and replacements reach SetItem; both check the new element's Name against
 * the others before ObservableCollection stores it and raises its change event. The dictionary
 * view builds name/element pairs from the items as it enumerates or copies them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Observable list of meta elements that is also a dictionary keyed by element name. Names are
    /// unique under the collection's comparer. Lookups scan the items, so an element renamed while
    /// in the collection is found under its new name.
    /// </summary>
    public class MetaCollection<T> : ObservableCollection<T>, IDictionary<string, T> where T : MetaElement
    {
        private readonly IEqualityComparer<string> comparer;

        public MetaCollection()
            : this(StringComparer.Ordinal)
        {
        }

        public MetaCollection(IEqualityComparer<string> comparer)
        {
            // A null comparer falls back to ordinal, so IndexOf can call the comparer without a
            // null check.
            this.comparer = comparer ?? StringComparer.Ordinal;
        }

        public IEqualityComparer<string> Comparer
        {
            get { return comparer; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name. Setting replaces the element of that
        /// name, or adds the value when there is none.
        /// </summary>
        public T this[string name]
        {
            get
            {
                int index = IndexOf(name);
                if (index < 0)
                    throw new KeyNotFoundException(string.Format("There is no element named '{0}'", name));
                return this[index];
            }
            set
            {
                // The checks in Add and SetItem use the value's own Name, not the key. For
                // example, with [A, B], setting this["A"] to an element named "B" throws, because
                // B sits at index 1 and the slot being set is index 0.
                int index = IndexOf(name);
                if (index < 0)
                    Add(value);
                else
                    this[index] = value;
            }
        }

        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                // Only the first match is returned; the duplicate checks keep a second one from
                // being inserted.
                if (comparer.Equals(this[i].Name, name))
                    return i;
            }
            return -1;
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public bool TryGetValue(string name, out T value)
        {
            int index = IndexOf(name);
            // The out value is null when the name is missing; T is a MetaElement, so it is a
            // reference type.
            value = index < 0 ? null : this[index];
            return index >= 0;
        }

        public bool Remove(string name)
        {
            int index = IndexOf(name);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public ICollection<string> Keys
        {
            // Keys builds a new list, so later changes to the collection do not show in it.
            get { return Items.Select(item => item.Name).ToList(); }
        }

        public ICollection<T> Values
        {
            get { return new List<T>(Items); }
        }

        // The collection is enumerable both as T and as name/element pairs, so LINQ calls on it
        // cannot infer their source type; these members take those calls.
        public T[] ToArray() { return Items.ToArray(); }
        public IEnumerable<T> Where(Func<T, bool> predicate) { return Items.Where(predicate); }
        public IEnumerable<TResult> Select<TResult>(Func<T, TResult> selector) { return Items.Select(selector); }
        public IEnumerable<T> Concat(IEnumerable<T> second) { return Items.Concat(second); }
        public IEnumerable<T> Skip(int count) { return Items.Skip(count); }
        public Dictionary<TKey, T> ToDictionary<TKey>(Func<T, TKey> keySelector) { return Items.ToDictionary(keySelector); }
        public Dictionary<TKey, T> ToDictionary<TKey>(Func<T, TKey> keySelector, IEqualityComparer<TKey> keyComparer) { return Items.ToDictionary(keySelector, keyComparer); }

        /// <summary>
        /// Throws ArgumentException when an element of the same name is already present.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            // Checked against the names already present, so a second element under an existing
            // name is refused before anything is stored or any event is raised.
            if (Contains(item.Name))
                throw new ArgumentException(string.Format("An element named '{0}' already exists", item.Name));
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            // Allowing existing == index lets a slot be replaced by an element with the same name.
            // For example, with [A, B], setting index 1 to an element named B passes, and setting
            // it to one named A throws.
            int existing = IndexOf(item.Name);
            if (existing >= 0 && existing != index)
                throw new ArgumentException(string.Format("An element named '{0}' already exists", item.Name));
            base.SetItem(index, item);
        }

        #region IDictionary<string, T>

        void IDictionary<string, T>.Add(string key, T value)
        {
            // The key is written into Name before InsertItem's duplicate check. On a duplicate
            // key, the element therefore keeps the new name even though it is not added.
            value.Name = key;
            Add(value);
        }

        bool IDictionary<string, T>.ContainsKey(string key)
        {
            return Contains(key);
        }

        void ICollection<KeyValuePair<string, T>>.Add(KeyValuePair<string, T> item)
        {
            ((IDictionary<string, T>)this).Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<string, T>>.Contains(KeyValuePair<string, T> item)
        {
            T value;
            return TryGetValue(item.Key, out value) && value == item.Value;
        }

        void ICollection<KeyValuePair<string, T>>.CopyTo(KeyValuePair<string, T>[] array, int arrayIndex)
        {
            // Nothing checks the array's length; an array that is too short makes the array store
            // throw once arrayIndex runs past its end.
            foreach (T item in Items)
                array[arrayIndex++] = new KeyValuePair<string, T>(item.Name, item);
        }

        bool ICollection<KeyValuePair<string, T>>.Remove(KeyValuePair<string, T> item)
        {
            // Removes only when the element currently under that name is the pair's value.
            return ((ICollection<KeyValuePair<string, T>>)this).Contains(item) && Remove(item.Key);
        }

        bool ICollection<KeyValuePair<string, T>>.IsReadOnly
        {
            get { return false; }
        }

        IEnumerator<KeyValuePair<string, T>> IEnumerable<KeyValuePair<string, T>>.GetEnumerator()
        {
            // Each pair takes the element's Name at the moment it is enumerated.
            foreach (T item in Items)
                yield return new KeyValuePair<string, T>(item.Name, item);
        }

        #endregion
    }
}
