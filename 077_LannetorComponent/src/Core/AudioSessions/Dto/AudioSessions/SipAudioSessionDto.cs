using System.Linq;
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;

public class SipAudioSessionDto : AudioSessionDto
{
    public required string Extension { get; set; } = string.Empty;
    
    public DuplexDeviceDto DuplexDevice { get; set; }
        
    public override AudioSessionType Type => AudioSessionType.SIP;

    public override bool CopyFrom(IDtoType other)
    {
        if (other is not SipAudioSessionDto sipAudioSessionDto)
        {
            return false;
        }

        Id = sipAudioSessionDto.Id;
        Prio = sipAudioSessionDto.Prio;
        Targets = sipAudioSessionDto.Targets.ToList();
        DuplexDevice = sipAudioSessionDto.DuplexDevice is null
            ? null
            : new DuplexDeviceDto
            {
                Id = sipAudioSessionDto.DuplexDevice.Id
            };
        Extension = sipAudioSessionDto.Extension;
        AudioSessionStatus = sipAudioSessionDto.AudioSessionStatus;
        CustomActionId = sipAudioSessionDto.CustomActionId;
        
        return true;
    }

    public override IDtoType DeepCopy()
    {
        return new SipAudioSessionDto
        {
            Id = Id,
            Prio = Prio,
            Targets = Targets.ToList(),
            DuplexDevice = DuplexDevice is null
                ? null
                : new DuplexDeviceDto
                {
                    Id = DuplexDevice.Id
                },
            Extension = Extension,
            AudioSessionStatus = AudioSessionStatus,
            CustomActionId = CustomActionId
        };
    }

    public override bool EqualsTo(IDtoType other)
    {
        if (other is not SipAudioSessionDto sipAudioSessionDto)
        {
            return false;
        }

        return Id			     == sipAudioSessionDto.Id 
            && Prio			     == sipAudioSessionDto.Prio 
            && Targets.SequenceEqual(sipAudioSessionDto.Targets)
            && DuplexDevice?.Id     == sipAudioSessionDto.DuplexDevice?.Id
            && Extension	     == sipAudioSessionDto.Extension
            && CustomActionId    == sipAudioSessionDto.CustomActionId
            && (AudioSessionStatus is null || sipAudioSessionDto.AudioSessionStatus is null
                ? AudioSessionStatus is null && sipAudioSessionDto.AudioSessionStatus is null
                : AudioSessionStatus.EqualsTo(sipAudioSessionDto.AudioSessionStatus));
    }

    public override string ToString()
    {
        return $"Id: {Id}, " +
            $"Type: {Type}, " +
            $"Prio: {Prio}, " +
            $"Targets: [{string.Join(", ", Targets)}], " +
            $"DuplexDevice: {{Id: {DuplexDevice?.Id ?? "null"}}}" +
            $"Extension: {Extension}" +
            $"CustomActionId: {CustomActionId} " +
            (AudioSessionStatus is null 
                ? "AudioSessionStatus: null" 
                : $"Available devices: [{string.Join(", ", AudioSessionStatus.AvailableDevices)}], " +
                  $"Unavailable devices: [{string.Join(", ", AudioSessionStatus.UnavailableDevices)}], " +
                  $"Status: {AudioSessionStatus.Status}, " +
                  $"Playback started: {AudioSessionStatus.PlaybackStarted}");
    }
    
    
}
