/*
 * Gives one flat shape to streaming profile targets built either from a device or from an audio
 * manager target via two implicit conversions, plus a field-by-field equality check.
 */
using Lannetor.Component.Core.Device.Dto;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Lannetor.Component.Core.StreamingProfiles.Dto;

public class StreamingProfileTargetDto
{
    public required int TargetId { get; set; }

    public required string NiceName { get; set; }

    public required bool MicrophoneEnabled { get; set; }

    public required AudioManagerTargetTypeV1 Type { get; set; }

    ///<summary>Only for reporting purposes</summary>>
    public List<AudioSource>? Sources { get; set; }
    /// <summary>
    /// TargetId is the number after the first underscore of the device Id, e.g. "abc_17" gives 17.
    /// An Id without an underscore or with a non-numeric part throws. MicrophoneEnabled mirrors the
    /// first source, or false when there is none.
    /// </summary>
    public static implicit operator StreamingProfileTargetDto(DeviceDto device)
    {
        return new StreamingProfileTargetDto
        {
            TargetId = int.Parse(device.Id.Split('_')[1]),
            Sources = device.Sources,
            Type = AudioManagerTargetTypeV1.Device,
            NiceName = device.NiceName,
            MicrophoneEnabled = device.Sources?.FirstOrDefault()?.Enabled ?? false
        };
    }

    /// <summary>
    /// Wraps the target's microphone as one source whose Id is "dsc_" plus AudioSourceId, e.g. 5
    /// gives "dsc_5".
    /// </summary>
    public static implicit operator StreamingProfileTargetDto(AudioManagerTargetV1 device)
    {
        return new StreamingProfileTargetDto
        {
            TargetId = device.TargetId,
            Sources = [new AudioSource { Id = $"dsc_{device.AudioSourceId}", Name = device.NiceName, Enabled = device.MicrophoneEnabled }],
            Type = device.Type,
            NiceName = device.NiceName,
            MicrophoneEnabled = device.MicrophoneEnabled
        };
    }

    /// <summary>
    /// Sources match when both are null or both hold equal elements in the same order; one null
    /// list makes them unequal.
    /// </summary>
    public bool EqualsTo(StreamingProfileTargetDto other)
    {
        return	TargetId.Equals(other.TargetId) &&
                ((Sources == null && other.Sources == null) || (Sources != null && other.Sources != null && Sources.SequenceEqual(other.Sources))) &&
                NiceName.Equals(other.NiceName) &&
                MicrophoneEnabled.Equals(other.MicrophoneEnabled) &&
                Type.Equals(other.Type);
    }
}
