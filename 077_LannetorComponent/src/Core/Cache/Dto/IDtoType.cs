/*
 * Items a DTO cache stores: a string Id plus equality, copy and deep-copy operations.
 */
namespace Lannetor.Component.Core.Cache.Dto;

public interface IDtoType
{
    string Id { get; }

    bool EqualsTo(IDtoType other);

    bool CopyFrom(IDtoType other);

    IDtoType DeepCopy();
}
