/*
 * Identifies a restore point by Guid plus the inherited ServerId, with value equality and equality
 * operators.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointIdDto(Guid id) : Dto, IEquatable<RestorePointIdDto>
{
    [DataMember] 
    public Guid Id { get; private set; } = id;

    public bool Equals(RestorePointIdDto? other)
    {
        if (other == null) return false;
        // Both parts must match; the same Guid on another server compares unequal.
        return Id.Equals(other.Id) && ServerId.Equals(other.ServerId);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as RestorePointIdDto);
    }

    public override int GetHashCode()
    {
        // Only Id feeds the hash, which is enough because Equals never returns true when the Ids
        // differ.
        return Id.GetHashCode();
    }

    public static bool operator ==(RestorePointIdDto? obj1, RestorePointIdDto? obj2)
    {
        // Calls the static object.Equals, which handles nulls: null == null is true, and a null
        // against a non-null id is false.
        return Equals(obj1, obj2);
    }

    public static bool operator !=(RestorePointIdDto? obj1, RestorePointIdDto? obj2)
    {
        return !(obj1 == obj2);
    }
}
