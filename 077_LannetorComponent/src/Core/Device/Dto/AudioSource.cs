/*
 * Named audio source on a device; two sources are equal when Id and Name match, whatever Enabled
 * says, and the hash uses those same two fields.
 */
namespace Lannetor.Component.Core.Device.Dto;

public class AudioSource
{
    public required string Id { get; set; }
    public required string Name { get; set; }
    public required bool Enabled { get; set; }

    public override bool Equals(object? obj)
    {
        if (Id == ((AudioSource?)obj)?.Id) return Name == ((AudioSource?)obj)?.Name;
        return false;
    }

    protected bool Equals(AudioSource other)
    {
        return Id == other.Id && Name == other.Name;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Id, Name);
    }
}
