using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Application.Core.Models
{
    /// <summary>
    /// An observable list kept in key order. SortedItems holds the key-to-value map. The inherited
    /// Items list holds the same values in the same order, so UI bindings see a sorted list.
    /// </summary>
    public class SortedObservableCollection<TKey, TValue> : ObservableCollection<TValue>, System.Collections.IEnumerable, IEnumerable<TValue>
        where TKey : System.IComparable
    {
        protected SortedDictionary<TKey, TValue> SortedItems = new SortedDictionary<TKey, TValue>();
        public Action<int> DeviceAdded;
        public Action<int> DeviceRemoved;
        public Action<int> DeviceEdited;

        /// <summary>
        /// The getter and setter throw KeyNotFoundException for an unknown key. The setter replaces
        /// the value at its current position and keeps its order.
        /// </summary>
        public TValue this[TKey key]
        {
            get { return SortedItems[key]; }
            set
            {
                var index = SortedItems.Keys.ToList().IndexOf(key);
                SortedItems[key] = value;
                SetItem(index, value);
            }
        }

        /// <summary>
        /// SortedDictionary.Add throws on a duplicate key before the list changes, so both stores
        /// stay in step. The value's position in key order becomes its list index. For example,
        /// adding key 5 to keys {2, 8} inserts at index 1.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            this.SortedItems.Add(key, value);
            var index = SortedItems.Keys.ToList().IndexOf(key);
            InsertItem(index, value);
            DeviceAdded?.Invoke(index);
        }

        /// <summary>
        /// Clears the map as well as the list, so the two stores cannot disagree.
        /// </summary>
        public new void Clear()
        {
            SortedItems.Clear();
            base.Clear();
        }

        public ICollection<TKey> Keys
        {
            get
            {
                return SortedItems.Keys;
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                return SortedItems.Values;
            }
        }

        public bool ContainsKey(TKey key)
        {
            return SortedItems.ContainsKey(key);
        }

        /// <summary>
        /// Both interface enumerators read the map, so enumeration goes in key order.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return SortedItems.Values.GetEnumerator();
        }

        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            return SortedItems.Values.GetEnumerator();
        }

        /// <summary>
        /// The index must be found before the key is removed, because it comes from the map's
        /// order. An unknown key is ignored.
        /// </summary>
        public void Remove(TKey key)
        {
            if (!ContainsKey(key)) return;
            var index = SortedItems.Keys.ToList().IndexOf(key);
            SortedItems.Remove(key);
            base.RemoveItem(index);
            DeviceRemoved?.Invoke(index);
        }

        public TValue Get(TKey key)
        {
            return SortedItems[key];
        }
    }
}
