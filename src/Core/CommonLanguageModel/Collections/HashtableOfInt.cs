using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Collections
{
    /// <summary>
    /// A map from int keys to values; Get answers default(T) for a key that is not there.
    /// DEFAULT_ITERATOR walks the keys in ascending order.
    /// </summary>
    public class HashtableOfInt<T>
    {
        private readonly SortedDictionary<int, T> items = new SortedDictionary<int, T>();

        public readonly HashtableOfIntIterator<T> DEFAULT_ITERATOR;

        public HashtableOfInt()
        {
            this.DEFAULT_ITERATOR = new HashtableOfIntIterator<T>(this);
        }

        public T Get(int key)
        {
            T value;
            this.items.TryGetValue(key, out value);
            return value;
        }

        public void Put(int key, T value)
        {
            this.items[key] = value;
        }

        public bool Contains(int key)
        {
            return this.items.ContainsKey(key);
        }

        public void Remove(int key)
        {
            this.items.Remove(key);
        }

        public void Clear()
        {
            this.items.Clear();
        }

        internal int[] GetKeys()
        {
            var keys = new int[this.items.Count];
            this.items.Keys.CopyTo(keys, 0);
            return keys;
        }
    }
}
