/*
 * Holds DTOs in memory, keyed by their Id, and is safe to use from several threads. Reads (GetAll
 * and TryGet) hand out DeepCopy results. Update instead changes the stored instance in place
 * through CopyFrom. Add, Remove and Update report failure by returning false and logging; they
 * don't throw.
 */
using System.Collections.Concurrent;

namespace Lannetor.Component.Core.Cache.Dto;

public class DtoCache<T> : IDtoCache<T> where T : IDtoType
{
    private readonly ILogger<DtoCache<T>> _logger;

    public DtoCache(ILogger<DtoCache<T>> logger)
    {
        _logger = logger;
        Items = new ConcurrentDictionary<string, T>();
    }
    
    private ConcurrentDictionary<string, T> Items { get; }
    
    public void Initialize(List<T> initial)
    {
        // Clearing first makes Initialize a full replace rather than a merge.
        Items.Clear();
        foreach (var dto in initial)
        {
            // If the list has duplicate Ids, the first one wins and later ones are dropped without
            // a log.
            Items.TryAdd(dto.Id, dto);
        }
    }
    
    public bool Add(T newItem)
    {
        // An existing entry with the same Id is left untouched.
        var added = Items.TryAdd(newItem.Id, newItem);
        
        if (!added)
        {
            _logger.LogWarning("Failed to add {type} because it already exists in the cache {NewItem}", typeof(T), newItem);
            return false;
        }
        
        return added;
    }
    
    public List<T> GetAll()
    {
        var copy = new List<T>();
        // Values are passed through DeepCopy and cast back to T, so callers receive copies rather
        // than the cached references.
        Items.ToList().ForEach(i => { copy.Add((T)i.Value.DeepCopy()); });
        return copy;
    }
    
    public bool Remove(T removedItem)
    {
        var removed = Items.TryRemove(removedItem.Id, out _);
        
        if (!removed)
        {
            _logger.LogWarning("Failed to remove {RemovedItem} as it was not found in the cache.", removedItem);
            return false;
        }
        
        return removed;
    }
    
    public bool Update(T updatedItem)
    {
        Items.TryGetValue(updatedItem.Id, out var oldItem);
        
        if (oldItem is null)
        {
            _logger.LogWarning("Failed to update {UpdatedItem} as it was not found in the cache.", updatedItem);
            return false;
        }
        
        // An item that EqualsTo the cached one counts as no change and returns false, the same
        // result as a missing item.
        if (updatedItem.EqualsTo(oldItem))
        {
            _logger.LogInformation("No update was performed on as the new item {UpdatedItem} was same as the old {OldItem}", updatedItem, oldItem);
            return false;
        }

        // The dictionary entry is not replaced; the existing object takes the new values, and any
        // other holder of that reference sees them.
        var result = oldItem.CopyFrom(updatedItem);

        if (!result)
        {
            _logger.LogError("No update was performed {UpdatedItem} for unknown reasons", updatedItem);
            return false;
        }
        
        return true;
    }

    public bool TryGet(string id, out T item)
    {
        var found = Items.TryGetValue(id, out var result);
        
        if (!found)
        {
            // On a miss, item is default and must not be used.
            item = default!;
            return false;
        }

        item = (T)result!.DeepCopy();
        return true;
    }

    public void Clear() => Items.Clear();
}
