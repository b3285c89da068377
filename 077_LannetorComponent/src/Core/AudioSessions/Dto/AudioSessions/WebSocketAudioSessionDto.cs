/*
 * Holds a WebSocket audio session with an optional duplex device and supports copying, comparing
 * and logging it. CopyFrom and EqualsTo accept only this same class and return false for anything
 * else.
 */
using System.Linq;
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;

public class WebSocketAudioSessionDto : AudioSessionDto
{
    public DuplexDeviceDto DuplexDevice { get; set; }
        
    public override AudioSessionType Type => AudioSessionType.WS;

    public override bool CopyFrom(IDtoType other)
    {
        if (other is not WebSocketAudioSessionDto wsSessionDto)
        {
            return false;
        }

        Id = wsSessionDto.Id;
        Prio = wsSessionDto.Prio;
        // ToList gives this object its own list, so later changes to either Targets list do not
        // affect the other.
        Targets = wsSessionDto.Targets.ToList();
        // A new device holding only the source's Id is built, and a null source device stays null.
        DuplexDevice = wsSessionDto.DuplexDevice is null
            ? null
            : new DuplexDeviceDto
            {
                Id = wsSessionDto.DuplexDevice.Id
            };
        // The status object is shared by reference, not cloned.
        AudioSessionStatus = wsSessionDto.AudioSessionStatus;
        CustomActionId = wsSessionDto.CustomActionId;
        return true;
    }

    /// <summary>
    /// Only Targets gets a new list here, so the copy shares the same DuplexDevice and status
    /// instances with this object.
    /// </summary>
    public override IDtoType DeepCopy()
    {
        return new WebSocketAudioSessionDto
        {
            Id = Id,
            Prio = Prio,
            Targets = Targets.ToList(),
            DuplexDevice = DuplexDevice,
            AudioSessionStatus = AudioSessionStatus,
            CustomActionId = CustomActionId
        };
    }

    /// <summary>
    /// Devices match by Id alone, and two null devices match. Targets must match in order, so [a,
    /// b] differs from [b, a]. Statuses match when both are null or when EqualsTo holds.
    /// </summary>
    public override bool EqualsTo(IDtoType other)
    {
        if (other is not WebSocketAudioSessionDto wsSessionDto)
        {
            return false;
        }

        return Id == wsSessionDto.Id &&
               Prio == wsSessionDto.Prio &&
               Targets.SequenceEqual(wsSessionDto.Targets) &&
                  DuplexDevice?.Id == wsSessionDto.DuplexDevice?.Id &&
               CustomActionId == wsSessionDto.CustomActionId &&
               (AudioSessionStatus is null || wsSessionDto.AudioSessionStatus is null
                   ? AudioSessionStatus is null && wsSessionDto.AudioSessionStatus is null
                   : AudioSessionStatus.EqualsTo(wsSessionDto.AudioSessionStatus));
    }

    public override string ToString()
    {
        // When a status is present, its devices, state and playback flag are printed in place of
        // an "AudioSessionStatus" label.
        return $"Id: {Id}, " +
            $"Type: {Type}, " +
            $"Prio: {Prio}, " +
            $"Targets: [{string.Join(", ", Targets)}], " +
            $"{(DuplexDevice == null ? "DuplexDevice: null" : $"DuplexDevice: {{Id: {DuplexDevice.Id}}}")} " +
            $"CustomActionId: {CustomActionId} " +
            (AudioSessionStatus is null 
                ? "AudioSessionStatus: null" 
                : $"Available devices: [{string.Join(", ", AudioSessionStatus.AvailableDevices)}], " +
                  $"Unavailable devices: [{string.Join(", ", AudioSessionStatus.UnavailableDevices)}], " +
                  $"Status: {AudioSessionStatus.Status}, " +
                  $"Playback started: {AudioSessionStatus.PlaybackStarted}");
    }
}
