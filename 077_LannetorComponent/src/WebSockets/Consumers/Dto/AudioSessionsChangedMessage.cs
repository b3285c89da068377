/*
 * Groups audio session statuses into added, removed and updated lists. Each list starts empty and
 * is init-only, so after construction it is filled in place, as the audio session handler does.
 */
using Lannetor.Component.Core.AudioSessions.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

public class AudioSessionsChangedMessage
{
    public List<AudioSessionStatusDto> AddedAudioSessions { get; init; } = new();
    public List<AudioSessionStatusDto> RemovedAudioSessions { get; init; } = new();
    public List<AudioSessionStatusDto> UpdatedAudioSessions { get; init; } = new();
}
