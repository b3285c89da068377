using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Common.Cache.ExternalData.Private;

/// <summary>
/// This class describes a "Least Recently Used" cache.
/// </summary>
/// <typeparam name="TKey"> The type of the cache key. </typeparam>
/// <typeparam name="TValue"> The cache value type. </typeparam>
internal class LRUCache<TKey, TValue>
    where TKey : notnull
{
    /// <summary>
    /// Each dictionary entry points to its node in the list, so lookup, promotion and removal avoid
    /// scanning. List order is recency: the head is the most recently added or promoted entry, and
    /// the tail is evicted first.
    /// </summary>
    private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> dictionary;
    private readonly LinkedList<KeyValuePair<TKey, TValue>> list;

    /// <summary>Initializes a new instance of the <see cref="LRUCache{TKey,TValue}"/> class.</summary>
    /// <remarks>
    /// Default capacity if no capacity was passed to constructor is 100.
    /// </remarks>
    public LRUCache()
        : this(100)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="LRUCache{TKey,TValue}" /> class.</summary>
    /// <param name="capacity">The capacity of the cache.</param>
    public LRUCache(int capacity)
    {
        Capacity = capacity;
        dictionary = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        list = new LinkedList<KeyValuePair<TKey, TValue>>();
    }

    /// <summary>Gets the capacity of the cache</summary>
    public int Capacity { get; }

    /// <summary>Gets the current number of items in the cache</summary>
    public int Count => list.Count;

    /// <summary>Gets the most recently added item in the cache</summary>
    public KeyValuePair<TKey, TValue> First => list.First!.Value;

    /// <summary>Gets the least recently added item in the cache</summary>
    public KeyValuePair<TKey, TValue> Last => list.Last!.Value;

    /// <summary>Promotes the specified item to the top of the cache, then gets it.</summary>
    /// <param name="key">The key of the value to add to the top of the cache.</param>
    /// <returns>The value associated with the promoted key.</returns>
    public TValue PromoteAndGetValue(TKey key)
    {
        // Throws KeyNotFoundException for an absent key, so check ContainsKey first. The same node
        // is moved, so the dictionary entry stays valid.
        var node = dictionary[key];
        list.Remove(node);
        list.AddFirst(node);
        return node.Value.Value;
    }

    /// <summary>Adds a new item to the cache. Promotes the item if it already existed. If the cache is at capacity, it removes the least recently added item.</summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public void AddOrUpdate(TKey key, TValue value)
    {
        if (dictionary.ContainsKey(key))
        {
            Update(key, value);
        }
        else
        {
            // Eviction happens before insertion, so Count never exceeds Capacity. Capacity must be
            // at least 1, because with 0 the list is empty and has no last node to remove.
            // Example: with capacity 2, adding a and b, promoting a, then adding c evicts b.
            if (Count >= Capacity)
            {
                RemoveLast();
            }

            dictionary.Add(key, list.AddFirst(new KeyValuePair<TKey, TValue>(key, value)));
        }
    }

    /// <summary>Removes all items from the cache.</summary>
    public void Clear()
    {
        dictionary.Clear();
        list.Clear();
    }

    /// <summary>Indicates whether the cache contains the given key. Does not promote the value.</summary>
    /// <param name="key">The key.</param>
    /// <returns>True if the cache contains the key.</returns>
    public bool ContainsKey(TKey key) => dictionary.ContainsKey(key);

    /// <summary>Removes items for which match returns true.</summary>
    /// <param name="match">Predicate used for matching items for removal. True indicates a match.</param>
    /// <returns>The number of items removed.</returns>
    public int RemoveAll(Predicate<KeyValuePair<TKey, TValue>> match)
    {
        // Materialised first because Remove changes the dictionary that is being enumerated.
        var itemsToRemove = dictionary.Values.Where(node => match(node.Value)).ToArray();
        foreach (var node in itemsToRemove)
        {
            Remove(node);
        }

        return itemsToRemove.Length;
    }

    private void RemoveLast()
    {
        Remove(list.Last!);
    }

    private void Update(TKey key, TValue value)
    {
        list.Remove(dictionary[key]);
        // Count is unchanged, so an update never evicts.
        dictionary[key] = list.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
    }

    private void Remove(LinkedListNode<KeyValuePair<TKey, TValue>> node)
    {
        list.Remove(node);
        // The node still holds its key after leaving the list.
        dictionary.Remove(node.Value.Key);
    }
}
