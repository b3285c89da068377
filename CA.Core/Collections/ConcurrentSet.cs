using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CA.Core.Collections
{
    /// <summary>A thread-safe set; enumeration works on a snapshot.</summary>
    public class ConcurrentSet<T> : IEnumerable<T>
    {
        private readonly ConcurrentDictionary<T, byte> items = new ConcurrentDictionary<T, byte>();

        public int Count => items.Count;

        public bool Add(T item) => items.TryAdd(item, 0);

        public bool TryAdd(T item) => items.TryAdd(item, 0);

        public bool Remove(T item) => items.TryRemove(item, out _);

        public bool TryRemove(T item) => items.TryRemove(item, out _);

        public bool Contains(T item) => items.ContainsKey(item);

        public void Clear() => items.Clear();

        public IEnumerator<T> GetEnumerator() => items.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
