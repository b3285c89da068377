/*
 * Defines an audio session whose Type is fixed to RTP, with the same copy, clone and compare rules
 * as the HTTP variant. The Targets list is rebuilt on each copy, while AudioSessionStatus is
 * assigned by reference, so a change made through one object's status is seen by the other.
 */
using System.Text.Json.Serialization;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;

public class RtpAudioSessionDto : AudioSessionDto
{

    public override AudioSessionType Type => AudioSessionType.RTP;

    public override bool CopyFrom(IDtoType other)
    {
        // An HTTP session with identical fields still returns false here, since the type test
        // comes first.
        if (other is RtpAudioSessionDto a)
        {
            Id = a.Id;
            Prio = a.Prio;
            Targets = a.Targets.ToList();
            AudioSessionStatus = a.AudioSessionStatus;
            CustomActionId = a.CustomActionId;
            return true;
        }
        return false;
    }

    public override IDtoType DeepCopy()
    {
        return new RtpAudioSessionDto()
        {
            Id = Id,
            Prio = Prio,
            Targets = Targets.ToList(),
            AudioSessionStatus = AudioSessionStatus,
            CustomActionId = CustomActionId
        };
    }

    public override bool EqualsTo(IDtoType other)
    {
        // Because of the type test, an RTP and an HTTP session are never equal. Status handling:
        // null equals only null, two present statuses compare by value.
        return other is RtpAudioSessionDto a
        && Id == a.Id
        && Prio == a.Prio
        && Targets.SequenceEqual(a.Targets)
        && CustomActionId == a.CustomActionId
        && ((AudioSessionStatus == null || a.AudioSessionStatus == null) ? AudioSessionStatus == null && a.AudioSessionStatus == null : AudioSessionStatus.EqualsTo(a.AudioSessionStatus));
    }

    public override String ToString()
    {
        // Same layout as the HTTP text, including CustomActionId, with the Type part reading RTP.
        return $"Id: {Id}, " +
        $"Type: {Type.ToString()}, " +
        $"Prio: {Prio}, " +
        $"Targets: [{String.Join(", ", Targets)}], " +
        $"CustomActionId: {CustomActionId} {(AudioSessionStatus != null ?
        $"Available devices: [{String.Join(", ", AudioSessionStatus.AvailableDevices)}], " +
        $"Unavailable devices: [{String.Join(", ", AudioSessionStatus.UnavailableDevices)}], " +
        $"Status: {AudioSessionStatus.Status}, " +
        $"Playback started: {AudioSessionStatus.PlaybackStarted}"
        : "AudioSessionStatus: null")}";

    }
}
