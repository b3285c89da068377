/*
 * Generic cache contract keyed by each item's string Id, with bool results for add, remove, update
 * and lookup.
 */
namespace Lannetor.Component.Core.Cache.Dto;

public interface IDtoCache<T> where T : IDtoType
{
    void Initialize(List<T> initial);

    bool Add(T newItem);

    List<T> GetAll();

    bool Remove(T removedItem);

    bool Update(T updatedItem);

    bool TryGet(string id, out T item);

    void Clear();
}
