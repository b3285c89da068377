/*
 * Holds the per-device state of one audio session and supports the cache contract of value
 * comparison, in-place copying and cloning. Both copy paths rebuild the device lists with ToList,
 * so a copy never shares a list with its source and later edits to one do not show in the other.
 */
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Core.AudioSessions.Dto;
public class AudioSessionStatusDto : IDtoType
{
    public required List<String> AvailableDevices { get; set; }
    public required List<String> UnavailableDevices { get; set; }
    public required String PlaybackStarted { get; set; }
    public required String Status { get; set; }
    public required String Id { get; set; }


    // Equals
    public bool EqualsTo(IDtoType other)
    {
        // Device lists must match element by element in the same order; the same names in another
        // order count as different.
        return other is AudioSessionStatusDto a
        && Id == a.Id
        && AvailableDevices.SequenceEqual(a.AvailableDevices)
        && UnavailableDevices.SequenceEqual(a.UnavailableDevices)
        && PlaybackStarted == a.PlaybackStarted
        && Status == a.Status;
    }

    public bool CopyFrom(IDtoType other)
    {
        if (other is AudioSessionStatusDto a)
        {
            Id = a.Id;
            AvailableDevices = a.AvailableDevices.ToList();
            UnavailableDevices = a.UnavailableDevices.ToList();
            PlaybackStarted = a.PlaybackStarted;
            Status = a.Status;
            return true;
        }
        // Any other DTO type leaves this instance unchanged and reports false.
        return false;
    }

    public IDtoType DeepCopy()
    {
        return new AudioSessionStatusDto()
        {
            Id = Id,
            AvailableDevices = AvailableDevices.ToList(),
            UnavailableDevices = UnavailableDevices.ToList(),
            PlaybackStarted = PlaybackStarted,
            Status = Status
        };
    }


}
