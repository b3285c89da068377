/*
 * Defines the common shape of an audio session: identity, priority, target list, optional status
 * and custom action, with the session kind fixed by each subclass through Type. JSON reading and
 * writing go through AudioSessionConverter, which an abstract type needs because it cannot be
 * created directly.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions.Parser;
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;

[JsonConverter(typeof(AudioSessionConverter))]
public abstract class AudioSessionDto : IDtoType
{
    /// <summary>
    /// MinLength and AllowedValues only take effect when DataAnnotations validation is run on the
    /// object; deserializing alone does not enforce them.
    /// </summary>
    [MinLength(1)]
    public required string Id { get; set; }
    public required List<String> Targets { get; set; }

    [System.ComponentModel.DataAnnotations.AllowedValues("LOW", "MEDIUM", "HIGH")]
    public required string Prio { get; set; }
    public AudioSessionStatusDto? AudioSessionStatus { get; set; }
    public string? CustomActionId { get; set; }
    /// <summary>
    /// Written as the enum member name rather than its number.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public abstract AudioSessionType Type { get; }

    public override string ToString()
    {
        return $"Id: {Id}, " +
        $"Type: {Type.ToString()}, " +
        $"Prio: {Prio}, " +
        $"Targets: [{String.Join(", ", Targets)}], {(AudioSessionStatus != null ?
        $"Available devices: [{String.Join(", ", AudioSessionStatus.AvailableDevices)}], " +
        $"Unavailable devices: [{String.Join(", ", AudioSessionStatus.UnavailableDevices)}], " +
        $"Status: {AudioSessionStatus.Status}, " +
        $"Playback started: {AudioSessionStatus.PlaybackStarted}"
        : "AudioSessionStatus: null")}";

    }
    public abstract bool CopyFrom(IDtoType other);
    public abstract IDtoType DeepCopy();

    public abstract bool EqualsTo(IDtoType other);
}
