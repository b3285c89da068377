/*
 * Compares dictionaries by content. Two nulls are equal and one null is not; otherwise both need
 * the same count, and every key of the first must be in the second with a value equal under the
 * value comparer, which defaults to the type's default equality.
 */
namespace CollectorService.Common;

public class DictionaryComparer<TKey, TValue> : IEqualityComparer<Dictionary<TKey, TValue>>
    where TKey : notnull
{
    private readonly IEqualityComparer<TValue> valueComparer;

    public DictionaryComparer(IEqualityComparer<TValue>? valueComparer = null)
    {
        this.valueComparer = valueComparer ?? EqualityComparer<TValue>.Default;
    }

    public bool Equals(Dictionary<TKey, TValue>? dictionary1, Dictionary<TKey, TValue>? dictionary2)
    {
        if (dictionary1 == null && dictionary2 == null)
        {
            return true;
        }

        if (dictionary2 == null || dictionary1 == null)
        {
            return false;
        }

        return this.AreDictionariesEqual(dictionary1, dictionary2);
    }

    /// <summary>
    /// The hash adds up the pairs without regard to enumeration order and uses the value comparer,
    /// so equal dictionaries hash alike.
    /// </summary>
    public int GetHashCode(Dictionary<TKey, TValue> dictionary)
    {
        int hash = 17;

        foreach (var item in dictionary)
        {
            int valueHash = item.Value is null ? 0 : this.valueComparer.GetHashCode(item.Value);
            // Example: one pair whose key hashes to 1 and value to 2 gives 17 + ((1 * 23) ^ 2) =
            // 17 + 21 = 38; unchecked lets large sums wrap instead of throwing.
            hash = unchecked(hash + ((item.Key.GetHashCode() * 23) ^ valueHash));
        }

        return hash;
    }

    private bool AreDictionariesEqual(Dictionary<TKey, TValue> dictionary1, Dictionary<TKey, TValue> dictionary2)
    {
        if (dictionary1.Count != dictionary2.Count)
        {
            return false;
        }

        foreach (var pair in dictionary1)
        {
            // The lookup uses the second dictionary's own key comparer, so keys match as that
            // dictionary defines them.
            if (!dictionary2.TryGetValue(pair.Key, out TValue? otherValue))
            {
                return false;
            }

            if (!this.valueComparer.Equals(pair.Value, otherValue))
            {
                return false;
            }
        }

        return true;
    }
}
