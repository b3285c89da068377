/*
 * Identifies a restore point group by Guid. Equality requires both the Guid and the inherited
 * ServerId to match.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointGroupIdDto(Guid id) : Dto, IEquatable<RestorePointGroupIdDto>
{
    [DataMember]
    public Guid Id { get; private set; } = id;

    public bool Equals(RestorePointGroupIdDto? other)
    {
        if (other == null) return false;
        // Two ids with the same Guid but different ServerId values are not equal.
        return Id.Equals(other.Id) && ServerId.Equals(other.ServerId);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as RestorePointGroupIdDto);
    }

    public override int GetHashCode()
    {
        // Hashes only the Guid. This stays consistent with Equals because equal objects always
        // share the Guid.
        return Id.GetHashCode();
    }

    public static bool operator ==(RestorePointGroupIdDto? obj1, RestorePointGroupIdDto? obj2)
    {
        // With two arguments, Equals resolves to the static object.Equals. It returns true for two
        // nulls and false for exactly one null, and otherwise calls the override above.
        return Equals(obj1, obj2);
    }

    public static bool operator !=(RestorePointGroupIdDto? obj1, RestorePointGroupIdDto? obj2)
    {
        return !(obj1 == obj2);
    }
}
